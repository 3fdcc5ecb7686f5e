/*
 * Holds a seating zone's id, name and price, all three set through the constructor and writable
 * afterwards.
 */
using System.Web;

namespace Theater
{
    public class Zone
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }

        public Zone(string id, string name, decimal price)
        {
            Id = id;
            Name = name;
            Price = price;
        }
    }
}
