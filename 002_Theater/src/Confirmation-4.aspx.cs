/*
 * Shows the session's reservation list, Session["MyReservations"], in a listbox with one
 * Reservation.ToString line per entry, and lets the user pick an entry to remove or change. The
 * listbox and the session list are kept in the same order, so a listbox index also indexes the
 * list. Selecting an entry writes that index to Session["SelectedResIndex"] for the editing page,
 * and removing one deletes the same index from both. Confirm records the last reservation's
 * performance id in a long-lived cookie.
 */
using Theater.App_Code;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Theater
{
    public partial class Confirmation_4 : System.Web.UI.Page
    {
        /// <summary>
        /// Filled from session within a single request; the value is not kept between postbacks.
        /// </summary>
        List<Reservation> myReservations;
        protected void Page_Load(object sender, EventArgs e)
        {
            // The listbox is filled only on first load; on postback it keeps its items through
            // view state.
            if (!IsPostBack)
            {
                //retrieve session state variable:the reservations list
                myReservations = (List<Reservation>)Session["MyReservations"];

                //display that list in the listbox
                lstMyReservations.Items.Clear();
                if (myReservations != null)
                {
                    foreach (var reservation in myReservations)
                    {
                        lstMyReservations.Items.Add(reservation.ToString());
                    }
                }

                //disable certain buttons
                //if nothing selected, no button enabled
                btnChange.Enabled = false;
                // Both buttons need a selection, and the SelectedIndexChanged handler turns them
                // on once one is made.
                btnRemove.Enabled = false;

            }
        }

        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            lblConfirm.Text = "Your reservation is confirmed!";
            Response.Write("<script> alert('Your reservation is confirmed') </script>");

            //disable certain buttons
            btnRemove.Enabled = false;

            //store last performance's performanceId in a cookie
            myReservations = (List<Reservation>)Session["MyReservations"];
            // With a missing or empty list the confirmation message still shows, but no cookie is
            // written.
            if (myReservations == null || myReservations.Count == 0)
                return;
            // The last entry is the newest one, because the reservation page appends both new and
            // edited bookings.
            int index = myReservations.Count - 1;
            string performanceId = myReservations[index].PerformanceId;

            // The cookie is written only when it is missing or holds another id; for example, a
            // stored "3" with a last id of "5" gets rewritten.
            if (Request.Cookies["PerformId"] == null ||
                Request.Cookies["PerformId"].Value != performanceId)
            {
                HttpCookie performCookie = new HttpCookie("PerformId");
                performCookie.Value = performanceId;
                // An expiry fifty years ahead makes this a persistent cookie rather than a session
                // cookie.
                performCookie.Expires = DateTime.Now.AddYears(50);  //write cookie to user;             
                Response.Cookies.Add(performCookie);
            }
        }

        protected void btnRemove_Click(object sender, EventArgs e)
        {
            int index = lstMyReservations.SelectedIndex;
            // An index of -1 means nothing is selected, so nothing is removed.
            if (index < 0)
                return;
            lstMyReservations.Items.Remove(lstMyReservations.SelectedItem);

            List<Reservation> myReservations =
                (List<Reservation>)Session["MyReservations"];
            // This uses the same index as the removed listbox item, which holds because Page_Load
            // fills both in the same order.
            myReservations.RemoveAt(index);

            //update session variable
            Session["MyReservations"] = myReservations;

        }

        protected void lstMyReservations_SelectedIndexChanged(object sender, EventArgs e)
        {

            //store the selected reservation to a session variable, prepare for Edit
            Session["SelectedResIndex"] = lstMyReservations.SelectedIndex;

            //enable those two buttons
            btnChange.Enabled = true;
            btnRemove.Enabled = true;
        }
    }
}
