/*
 * Holds one theater booking as a plain data object: performance, date, seating zone, membership,
 * ticket count and the price parts behind its unit price. Reservation-5 builds it from form
 * controls and Session prices, and a Session list of these objects feeds the confirmation list box
 * through ToString.
 */
using System;
using System.Web;

namespace Theater_MasterPages.App_Code
{
    public class Reservation
    {
        public string PerformanceId { get; set; }
        public string Performance { get; set; }
        public DateTime PerformDate { get; set; }
        public string ZoneId { get; set; }
        public string Zone { get; set; }
        public Boolean IsMember { get; set; }
        public int Tickets { get; set; }

        public decimal BasePrice { get; set; }
        public decimal ZonePrice { get; set; }

        public decimal Discount { get; set; }

        public decimal UnitPrice { get; set; }

        /// <summary>
        /// UnitPrice is stored as given and never recomputed here; the reservation page passes base
        /// plus zone price minus discount.
        /// </summary>
        public Reservation(string performanceId, string performance, DateTime performDate, string zoneId, string zone, Boolean isMember, int tickets,
                            decimal basePrice, decimal zonePrice, decimal discount, decimal unitPrice)
        {
            PerformanceId = performanceId;

            Performance = performance;
            PerformDate = performDate;
            Zone = zone;
            ZoneId = zoneId;
            IsMember = isMember;
            Tickets = tickets;

            BasePrice = basePrice;
            ZonePrice = zonePrice;
            Discount = discount;
            UnitPrice = unitPrice;
        }

        /// <summary>
        /// {1:d} prints the short date with no time part, and this text becomes one line of the
        /// confirmation list box.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0},   Date: {1:d},   Zone: {2},   Member?: {3},   Tickets: {4}",
                                    Performance, PerformDate, Zone, IsMember, Tickets);
        }
    }
}
