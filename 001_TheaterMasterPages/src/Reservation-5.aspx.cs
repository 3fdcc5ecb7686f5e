/*
 * Builds or edits one reservation: the user picks a performance, date, zone, membership and ticket
 * count, and the page shows a unit price of base plus zone price minus discount. The three price
 * parts and the unit price live in Session between postbacks; each change handler updates its part
 * and recomputes the total. Page_Load seeds them from an existing reservation when coming from the
 * confirmation page with action=edit, from a performance id when coming from Events, or with zeros
 * otherwise. btnContinue turns the form into a Reservation, adds or replaces it in Session
 * MyReservations and goes to Confirmation-4.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
namespace Theater_MasterPages { 
    public partial class Reservation_5 : System.Web.UI.Page
    {
        /// <summary>
        /// These fields hold values only within one request, since a new page object serves each
        /// postback; Session carries the running prices.
        /// </summary>
        decimal basePrice;
        decimal zonePrice;
        decimal discount;
        decimal unitPrice;
        // Mono's System.Web has no Page.UnobtrusiveValidationMode, which Page_Load sets.
        public new UnobtrusiveValidationMode UnobtrusiveValidationMode { get; set; }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Binding explicitly before inserting the blank item keeps it at index 0, which
                // the handlers treat as no performance chosen.
                ddlPerformance.DataBind();
                ddlPerformance.Items.Insert(0, new ListItem("", ""));
                string previousPageName = "";
                // previousPageName stays empty unless PreviousPage is set, so the edit branch
                // needs both that and action=edit.
                if (PreviousPage != null)
                {
                    previousPageName = Request.UrlReferrer.AbsolutePath;
                }
                // Kept in ViewState because btnContinue runs on a later postback and must know
                // whether to replace an entry.
                ViewState["PreviousPageName"] = previousPageName;

                // https://localhost:44353/Reservation-5.aspx?action=edit
                if (previousPageName == "/Confirmation-4.aspx" && Request.QueryString["action"] == "edit")
                {
                    // Both Session values come from Confirmation-4: the list it displays and the
                    // index chosen there.
                    List<App_Code.Reservation> myReservations = (List<App_Code.Reservation>)Session["MyReservations"];
                    int selectedResIndex = (int)Session["SelectedResIndex"];
                    App_Code.Reservation selectedRes = myReservations[selectedResIndex];
                    ddlPerformance.SelectedValue = selectedRes.PerformanceId;
                    calPerformDate.SelectedDate = selectedRes.PerformDate;
                    // Moving VisibleDate shows the month of the saved date instead of the current
                    // month.
                    calPerformDate.VisibleDate = calPerformDate.SelectedDate;
                    rblZones.SelectedValue = selectedRes.ZoneId;
                    chkMember.Checked = selectedRes.IsMember;
                    txtNoOfTickets.Text = selectedRes.Tickets.ToString();
                    lblBasePrice.Text = selectedRes.BasePrice.ToString();
                    lblZonePrice.Text = selectedRes.ZonePrice.ToString();
                    lblDiscount.Text = selectedRes.Discount.ToString();
                    lblUnitPrice.Text = selectedRes.UnitPrice.ToString();
                    // Session is seeded with the saved prices so later handlers recompute from
                    // them instead of from zeros.
                    Session["BasePrice"] = selectedRes.BasePrice;
                    Session["ZonePrice"] = selectedRes.ZonePrice;
                    Session["Discount"] = selectedRes.Discount;
                    Session["UnitPrice"] = selectedRes.UnitPrice;
                }

                // https://localhost:44353/Reservation-5.aspx?performanceId=606c4451-e54b-44ef-b4c9-4e770dfde35a
                else if ((Session["SourcePage"] != null && Session["SourcePage"].ToString() == "Events") && (Request.QueryString["performanceId"] != null))
                {
                    string reservedPerformId = Request.QueryString["performanceId"];
                    ddlPerformance.Items.FindByValue(reservedPerformId).Selected = true;
                    // The parts are zeroed before ComputeBasePrice because it adds all three from
                    // Session.
                    Session["BasePrice"] = 0.0M;
                    Session["ZonePrice"] = 0.0M;
                    Session["Discount"] = 0.0M;

                    ComputeBasePrice();
                }
                else
                {
                    Session["BasePrice"] = 0.0M;
                    Session["ZonePrice"] = 0.0M;
                    Session["Discount"] = 0.0M;
                }
            }
            UnobtrusiveValidationMode = UnobtrusiveValidationMode.None;
        }

        protected void ddlPerformance_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnViewDetail.Enabled = true;
            ComputeBasePrice();
        }

        /// <summary>
        /// Looks up the chosen performance's base price and recomputes the unit price from the
        /// Session parts; base 50, zone 20 and discount 10 give 60.
        /// </summary>
        protected void ComputeBasePrice()
        {
            // Index 0 is the blank item, so there is nothing to look up.
            if (ddlPerformance.SelectedIndex == 0)
                return;
            DataView data = (DataView)SqlDataSource_Performance.Select(DataSourceSelectArguments.Empty);
            // The whole data source is read and filtered in memory down to the matching row, which
            // data[0] then takes.
            data.RowFilter = "PerformanceId = '" + ddlPerformance.SelectedValue + "'";
            DataRowView drv = data[0];
            basePrice = (decimal)drv["BasePrice"];
            lblBasePrice.Text = basePrice.ToString();
            Session["BasePrice"] = basePrice;

            // Read back from Session rather than fields, since zonePrice and discount are not set
            // in this request.
            unitPrice = (decimal) Session["BasePrice"]  + (decimal) Session["ZonePrice"] - (decimal) Session["Discount"];
            lblUnitPrice.Text = unitPrice.ToString();
            Session["UnitPrice"] = unitPrice;
        }

        protected void rblZones_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataView data = (DataView) SqlDataSource_Zone.Select(DataSourceSelectArguments.Empty);
            // The zone value goes into the filter without quotes, unlike the quoted performance
            // id.
            data.RowFilter = "ZoneId = " + rblZones.SelectedValue;
            DataRowView drv = data[0];
            zonePrice = (decimal)drv["ZonePrice"];
            lblZonePrice.Text = zonePrice.ToString();
            Session["ZonePrice"] = zonePrice;

            unitPrice = (decimal)Session["BasePrice"] + (decimal)Session["ZonePrice"] - (decimal)Session["Discount"];
            lblUnitPrice.Text = unitPrice.ToString();
            Session["UnitPrice"] = unitPrice;
        }

        /// <summary>
        /// Runs once per rendered day cell; only on postback with a performance chosen does it mark
        /// days matching a PerformDate row in green, so the first load shows no marks.
        /// </summary>
        protected void calPerformDate_DayRender(object sender, DayRenderEventArgs e)
        {
            if (IsPostBack && ddlPerformance.SelectedIndex > 0)
            {
                SqlDataSource_Dates.SelectCommand
                    = "Select * From PerformDate WHERE PerformanceId = @PerformanceId";
                SqlDataSource_Dates.SelectParameters.Clear();
                SqlDataSource_Dates.SelectParameters.Add("PerformanceId", ddlPerformance.SelectedValue);

                DataView dView = (DataView)SqlDataSource_Dates.Select(DataSourceSelectArguments.Empty);
                int rowNos = dView.Count;
                for (int i = 0; i < rowNos; i++)
                {
                    DataRowView dRowView = dView[i];

                    //Get the date of PerformDate db and format into M/D/YYYY
                    DateTime dRowDate = (DateTime)dRowView["PerformDate"];
                    string formattedDate = dRowDate.ToShortDateString();

                    // Comparing short-date strings ignores the time of day stored with each
                    // performance date.
                    if (formattedDate == e.Day.Date.ToShortDateString())
                        e.Cell.BackColor = System.Drawing.Color.Green;  //Green if the date selected is in the db PerformDate
                }
            }
        }

        /// <summary>
        /// Sends the id to Events, which narrows its list to that performance.
        /// </summary>
        protected void btnViewDetail_Click(object sender, EventArgs e)
        {
            String qsPerformId = ddlPerformance.SelectedValue;
            Response.Redirect("Events.aspx?qsPerformId=" + qsPerformId);
        }

        /// <summary>
        /// discount starts at zero each request, so unchecking stores 0 and checking stores 10;
        /// with base 50 and zone 20 the unit price moves from 70 to 60.
        /// </summary>
        protected void chkMember_CheckedChanged(object sender, EventArgs e)
        {
            if (chkMember.Checked)
                discount = 10.0M;
            lblDiscount.Text = discount.ToString();
            Session["Discount"] = discount;

            unitPrice = (decimal)Session["BasePrice"] + (decimal)Session["ZonePrice"] - (decimal)Session["Discount"];
            lblUnitPrice.Text = unitPrice.ToString();
            Session["UnitPrice"] = unitPrice;
        }

        protected void btnContinue_Click(object sender, EventArgs e)
        {
            // A Calendar with no selection reports DateTime.MinValue.
            if (calPerformDate.SelectedDate == DateTime.MinValue)  // 0:0:0 
            { Response.Write("<script> alert('Please select a date') </script>"); }
            else
            {
                string performanceId = ddlPerformance.SelectedValue;
                string performance = ddlPerformance.SelectedItem.ToString();
                DateTime performDate = calPerformDate.SelectedDate;
                string zoneId = rblZones.SelectedValue;
                string zone = rblZones.SelectedItem.ToString();
                Boolean isMember = chkMember.Checked;
                int tickets = int.Parse(txtNoOfTickets.Text);

                // Prices are taken from Session, where Page_Load and the change handlers left
                // them.
                basePrice = (decimal)Session["BasePrice"];
                zonePrice = (decimal)Session["ZonePrice"];
                discount = (decimal)Session["Discount"];
                unitPrice = (decimal)Session["UnitPrice"];

                // Create a reservation and add it to the List MyReservations in Session
                App_Code.Reservation newRes = new App_Code.Reservation(performanceId, performance, performDate, zoneId, zone, isMember, tickets,
                                                                    basePrice, zonePrice, discount, unitPrice);

                List<App_Code.Reservation> myReservations = (List<App_Code.Reservation>)Session["MyReservations"];

                // The first reservation of the session starts a new list.
                if (myReservations == null)
                {
                    myReservations = new List<App_Code.Reservation>();
                }

                // The edit decision uses the page name recorded on first load rather than anything
                // from this postback.
                string previousPageName = (string)ViewState["PreviousPageName"];
                if (previousPageName == "/Confirmation-4.aspx" && Request.QueryString["action"] == "edit")
                { 
                    int selectedResIndex = (int)Session["SelectedResIndex"];
                    // The old entry is removed and the new one appended, so an edited reservation
                    // moves to the end of the list.
                    myReservations.RemoveAt(selectedResIndex);
                    Session["SelectedResIndex"] = null;
                }
                myReservations.Add(newRes);
                Session["MyReservations"] = myReservations;

                // Move to Confirmation Page
                Response.Redirect("Confirmation-4.aspx");
            }
        }

        protected void btnClear_Click(object sender, EventArgs e)
        {
            // -1 clears the selection.
            ddlPerformance.SelectedIndex = -1;
            calPerformDate.SelectedDates.Clear();
            rblZones.SelectedIndex = -1;
            chkMember.Checked = false;
            txtNoOfTickets.Text = string.Empty;
            Session["BasePrice"] = 0.0M;
            Session["ZonePrice"] = 0.0M;
            Session["Discount"] = 0.0M;
            // Only direct children of form1 are visited, so labels inside other containers keep
            // their text.
            foreach (Control ctl in form1.Controls)
            {
                if (ctl is Label) 
                {
                    Label lbl = (Label)ctl;
                    lbl.Text = string.Empty;
                }
            }
        }
    }
}
