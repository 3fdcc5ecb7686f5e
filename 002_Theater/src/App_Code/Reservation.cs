/*
 * Holds one booked line: the chosen performance and zone (ids and display names), the date,
 * membership, ticket count and the price parts with their resulting unit price. Every value is
 * stored exactly as passed to the constructor, and nothing is recomputed here.
 */
using System;
using System.Web;

namespace Theater.App_Code
{
    public class Reservation
    {
        public string PerformanceId { get; set; }
        public string Performance { get; set; }
        public DateTime PerformDate { get; set; }
        public string ZoneId { get; set; }
        public string Zone { get; set; }
        public bool IsMember { get; set; }
        public int Tickets { get; set; }
        public decimal BasePrice { get; set; }
        public decimal ZonePrice { get; set; }
        public decimal Discount { get; set; }
        /// <summary>
        /// Set by the caller; the reservation page passes base price plus zone price minus
        /// discount.
        /// </summary>
        public decimal UnitPrice { get; set; }

        public Reservation(string performanceId, string performance,
            DateTime performDate, string zoneId, string zone,
            bool isMember, int tickets, decimal basePrice, 
            decimal zonePrice, decimal discount, decimal unitPrice)
        {
            PerformanceId = performanceId;
            Performance = performance;
            PerformDate = performDate;
            this.Zone = zone;
            ZoneId = zoneId;
            IsMember = isMember;
            Tickets = tickets;
            BasePrice = basePrice;
            ZonePrice = zonePrice;
            Discount = discount;
            UnitPrice = unitPrice;
        }

        public override string ToString()
        {
            // This text is shown for each entry in the confirmation listbox; {1:d} prints the date
            // in short form.
            return string.Format("{0},   Date: {1:d},   Zone: {2}," +
                "   Member?: {3},   Tickets: {4}",
                Performance, PerformDate, Zone, IsMember, Tickets);
        }


    }
}
