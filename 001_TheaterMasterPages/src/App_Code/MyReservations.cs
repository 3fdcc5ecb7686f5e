/*
 * Wraps a private list of Reservation objects behind an empty constructor.
 */
using System.Collections.Generic;

using System.Web;

namespace Theater_MasterPages.App_Code
{
    public class MyReservations
    {
        private List<Reservation> reservations;

        public MyReservations()
        {
        }
    }
}
