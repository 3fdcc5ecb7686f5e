/*
 * Lists the reservations kept in Session under MyReservations and lets the user remove one or
 * confirm. List box position i matches list index i, because the box is filled in list order and
 * removals hit both at the same index. Selecting an item stores its index in Session for the edit
 * path of the reservation page.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Theater_MasterPages { 
    public partial class Confirmation_4 : System.Web.UI.Page
    {
        List<App_Code.Reservation> myReservations;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Filled only on first load; afterwards the list box keeps its items through view
            // state, so removals carry across postbacks.
            if (!IsPostBack)
            {
                myReservations = (List<App_Code.Reservation>)Session["MyReservations"];
                lstMyReservations.Items.Clear();
                if (myReservations != null)
                {
                    foreach (App_Code.Reservation newRes in myReservations)
                    {
                        lstMyReservations.Items.Add(newRes.ToString());
                    }
                }
                // Change and Remove stay off until an item is selected, since both depend on
                // SelectedIndex.
                btnChange.Enabled = false;
                btnRemove.Enabled = false;
            }
        }

        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            lblConfirm.Text = "Your reservation is confirmed!";
            Response.Write("<script> alert('Your reservation is confirmed') </script>");
            btnRemove.Enabled = false;
        }

        protected void btnRemove_Click(object sender, EventArgs e)
        {
            // The index is taken before the item is removed so it still points at the same entry
            // in the Session list.
            int selectedIndex = lstMyReservations.SelectedIndex;
            if (selectedIndex < 0)
                return;
            lstMyReservations.Items.Remove(lstMyReservations.SelectedItem);
            List<App_Code.Reservation> localReservations = (List<App_Code.Reservation>)Session["MyReservations"];
            localReservations.RemoveAt(selectedIndex);
            Session["MyReservations"] = localReservations;
        }

        protected void lstMyReservations_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reservation-5 reads this index when opened with action=edit, to prefill the form and
            // later replace that entry.
            Session["SelectedResIndex"] = lstMyReservations.SelectedIndex;
            btnChange.Enabled = true;
            btnRemove.Enabled = true;
        }
    }
}
