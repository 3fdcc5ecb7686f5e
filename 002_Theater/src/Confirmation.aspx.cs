/*
 * Shows a summary of one booking and confirms it on request. The performance and zone names come
 * from the query string; the date, membership, ticket count and unit price come from session
 * values set by the reservation form.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Theater
{
    public partial class Confirmation : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string performance = Request.QueryString["performance"];
                string zone = Request.QueryString["zone"];
                // SelectedDate is stored as the date dropdown's string value, so it is parsed back
                // here.
                DateTime date = DateTime.Parse(Session["SelectedDate"].ToString());
                bool isMember = (bool)Session["IsMember"];
                int noOfTickets = (int)Session["NoOfTickets"];
                decimal unitPrice = (decimal)Session["UnitPrice"];
                // For example, 3 tickets at a unit price of 65 gives a total of 195.
                decimal totalCost = noOfTickets * unitPrice;
                // Query-string text is HTML-encoded before it goes into the label's markup; the
                // numbers all come from session.
                string content = "Performance:      "
                    + Server.HtmlEncode(performance)
                    + "<br />Date:      "
                    + date.ToShortDateString()
                    + "<br />Zone:      "
                    + Server.HtmlEncode(zone)
                    + "<br />";
                content += "Member?  "
                    + (isMember ? "Yes" : "No ")
                    + " <br/>";
                content += "# of tickets: "
                    + noOfTickets.ToString()
                    + "<br />Total Cost:"
                    + totalCost.ToString();

                lblReservation.Text = content;
            }
        }

        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            lblConfirm.Text = "Your reservation is confirmed!";
            Response.Write("<script> alert('Your reservation is confirmed') </script>");
            // After confirming, the Change button is turned off, while the label and alert report
            // success.
            btnChange.Enabled = false;
        }
    }
}
