/*
 * Runs the single-booking form, where the user picks a performance, zone, membership and ticket
 * count. Each choice's postback handler stores its price part in session and recomputes the unit
 * price from the session values as BasePrice + ZonePrice − Discount. The session keys are the
 * state shared between handlers, because the page's decimal fields start at zero on every request.
 * Continue copies the remaining choices into session and redirects to Confirmation.aspx, which
 * reads them. Coming back from there, Page_Load restores the controls from the same keys, and
 * Clear resets the controls and the three price parts.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Theater
{
    public partial class Reservation_3 : System.Web.UI.Page
    {
        /// <summary>
        /// These are scratch values for one request only; a new page object per request means they
        /// begin at zero, so lasting prices live in session.
        /// </summary>
        private decimal basePrice;
        private decimal zonePrice;
        private decimal discount;
        private decimal unitPrice;
        // Mono's System.Web has no Page.UnobtrusiveValidationMode, which Page_Load sets.
        public new UnobtrusiveValidationMode UnobtrusiveValidationMode { get; set; }
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!IsPostBack)
            {
                // The list is bound before the blank first entry is inserted, so index 0 means
                // nothing chosen, which the change handler and DayRender test for.
                ddlPerformance.DataBind();
                ddlPerformance.Items.Insert(0, new ListItem("", ""));

                //if navigated from Confirmation page, repopulate the fields
                string previousPage = "";
                // The referrer path is read only when PreviousPage is set; otherwise previousPage
                // stays empty and the else branch runs.
                if (PreviousPage != null)
                    previousPage = Request.UrlReferrer.AbsolutePath;

                // The restore path needs an exact path match. It reads the keys btnContinue_Click
                // writes, plus the price parts written by the change handlers.
                if (previousPage == "/Confirmation.aspx")
                {
                    //display the last reservation in the controls
                    ddlPerformance.SelectedIndex = (int)Session["PerformanceIndex"];

                    ddlDate.SelectedValue = Session["SelectedDate"].ToString();

                    rblZones.SelectedIndex = (int)Session["ZoneIndex"];

                    chkMember.Checked = (bool)Session["IsMember"];

                    txtNoOfTickets.Text = Session["NoOfTickets"].ToString();
                    lblBasePrice.Text = Session["BasePrice"].ToString();
                    lblZonePrice.Text = Session["ZonePrice"].ToString();
                    lblDiscount.Text = Session["Discount"].ToString();
                    lblUnitPrice.Text = Session["UnitPrice"].ToString();

                }
                else
                {
                    //the first time page loaded, in the beginning
                    //initial session state
                    Session["BasePrice"] = decimal.Zero;
                    // Seeding the price parts with decimal zero lets each handler's unit-price sum
                    // unbox all three, whichever control the user changes first.
                    Session["ZonePrice"] = decimal.Zero;
                    Session["Discount"] = decimal.Zero;
                }

            }
            //required from ASP.NET 4.5 and later;avoid script error
            //without setting this property, validation wont work!
            this.UnobtrusiveValidationMode =
                System.Web.UI.UnobtrusiveValidationMode.None;

        }
        protected void ddlPerformance_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the blank entry, so nothing is priced and session keeps its previous
            // values.
            if (ddlPerformance.SelectedIndex == 0)
                return;
            DataView view = (DataView)SqlDataSource_Performance.
                Select(DataSourceSelectArguments.Empty);
            // The filter is built from the selected value, quoted so that any identifier fits; view[0]
            // expects one matching row.
            view.RowFilter =
                "PerformanceId = '" + ddlPerformance.SelectedValue + "'";
            //select only performance records for the specified performance

            //retrieving the basePrice from the row in Dataview
            DataRowView row = view[0];
            // Explicit unboxing requires the BasePrice column to hold a decimal; any other numeric
            // type throws an InvalidCastException.
            basePrice = (decimal)row["BasePrice"];

            //display basePrice in label
            lblBasePrice.Text = basePrice.ToString();

            //record the value to a session state
            Session["BasePrice"] = basePrice;

            // The sum is recomputed from session so that the parts chosen in earlier postbacks
            // count; for example, base 50, zone 25 and discount 10 gives 65.
            unitPrice = (decimal)Session["BasePrice"] +
                       (decimal)Session["ZonePrice"] - (decimal)Session["Discount"];
            lblUnitPrice.Text = unitPrice.ToString();
            Session["UnitPrice"] = unitPrice;

        }

        protected void rblZones_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each zone's surcharge is a fixed amount in code; a value matching no case leaves
            // zonePrice at its per-request default of zero.
            switch (rblZones.SelectedValue)
            {
                case "Suite":
                    zonePrice = 40;
                    break;
                case "Prem&Orch":
                    zonePrice = 25;
                    break;
                case "Circle":
                    zonePrice = 10;
                    break;
                case "Balc&Gallery":
                    zonePrice = 0;
                    break;
            }
            lblZonePrice.Text = zonePrice.ToString();

            Session["ZonePrice"] = zonePrice;

            unitPrice = (decimal)Session["BasePrice"] + (decimal)Session["ZonePrice"] - (decimal)Session["Discount"];
            lblUnitPrice.Text = unitPrice.ToString();
            Session["UnitPrice"] = unitPrice;
        }

        protected void calPerformDate_DayRender(object sender, DayRenderEventArgs e)
        {
            //mark performDate as green, according the db result,
            //not just knowing it's a weekend
            if (ddlPerformance.SelectedIndex > 0)
            {
                // This runs for every day cell the calendar renders, so the parameterised date
                // query for the selected performance is rerun once per cell.
                SqlDataSource_Dates.SelectCommand = "Select * From PerformDate WHERE "
                    + "PerformanceId = @PerformanceId";
                SqlDataSource_Dates.SelectParameters.Clear();
                SqlDataSource_Dates.SelectParameters.Add("PerformanceId",
                    ddlPerformance.SelectedValue);
                DataView view = (DataView)SqlDataSource_Dates.
                    Select(DataSourceSelectArguments.Empty);
                int count = view.Count;
                for (int i = 0; i < count; i++)
                {
                    DataRowView row = view[i];
                    // Comparing short date strings matches on the calendar day and ignores the
                    // time of day.
                    if (((DateTime)row["PerformDate"]).ToShortDateString()
                        == (e.Day.Date.ToShortDateString()))
                        e.Cell.BackColor = System.Drawing.Color.Green;
                }
            }


        }

        protected void chkMember_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking leaves discount at its default of zero, so the unit price goes back to
            // base plus zone.
            if (chkMember.Checked)
                discount = 10;
            lblDiscount.Text = discount.ToString();
            //record the discount to session state
            Session["Discount"] = discount;

            unitPrice = (decimal)Session["BasePrice"] +
                (decimal)Session["ZonePrice"] - (decimal)Session["Discount"];
            lblUnitPrice.Text = unitPrice.ToString();
            Session["UnitPrice"] = unitPrice;


        }

        protected void btnContinue_Click(object sender, EventArgs e)
        {
            // With no calendar date selected the click does nothing; the date saved below comes
            // from ddlDate, not from the calendar.
            if (calPerformDate.SelectedDate == DateTime.MinValue)
            {

            }
            else
            {
                
                // These keys, together with the price parts, are what Confirmation.aspx displays
                // and what Page_Load restores on return.
                Session["SelectedDate"] = ddlDate.SelectedValue;
                Session["IsMember"] = chkMember.Checked;
                Session["NoOfTickets"] = int.Parse(txtNoOfTickets.Text);
                // Indexes are saved rather than values, so Page_Load can reselect the same list
                // entries.
                Session["PerformanceIndex"] = ddlPerformance.SelectedIndex;
                Session["ZoneIndex"] = rblZones.SelectedIndex;

                // The names travel in the query string and are URL-encoded so characters such as
                // '&' survive; Confirmation.aspx HTML-encodes them for display.
                Response.Redirect("Confirmation.aspx"
                    + "?performance=" + Server.UrlEncode(ddlPerformance.SelectedItem.ToString())
                    + "&zone=" + Server.UrlEncode(rblZones.SelectedItem.ToString()));
            }
        }

        protected void btnClear_Click(object sender, EventArgs e)
        {
            // Setting an index of -1 clears the selection.
            ddlPerformance.SelectedIndex = -1;
            calPerformDate.SelectedDates.Clear();
            rblZones.SelectedIndex = -1;
            chkMember.Checked = false;
            txtNoOfTickets.Text = string.Empty;
            // Zeroing the price parts makes the next unit-price recomputation start fresh.
            Session["BasePrice"] = decimal.Zero;
            Session["ZonePrice"] = decimal.Zero;
            Session["Discount"] = decimal.Zero;
            //loop through all the labels in the page
            foreach (Control ctrl in form1.Controls)
            {
                // Only the direct children of form1 are visited, so labels nested inside other
                // containers keep their text.
                if (ctrl is Label)
                {
                    Label lbl = (Label)ctrl;
                    lbl.Text = string.Empty;
                }
            }
        }
    }
}
