using Theater.App_Code;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Theater
{
    public partial class Reservation_4 : System.Web.UI.Page
    {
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
                // Binding first and then inserting the empty item at index 0 means index 0 stands
                // for no performance chosen.
                ddlPerformance.DataBind();
                ddlPerformance.Items.Insert(0, new ListItem("", ""));

                //store the previous page name in view state, which is the page visited just before this page(reservation 3) in navigation history
                string previousPage = "";
                // PreviousPage is only set after a cross page post or a Server.Transfer, so the
                // referrer path is read only then.
                if (PreviousPage != null)
                {
                    previousPage = Request.UrlReferrer.AbsolutePath;
                    ViewState["PreviousPageName"] = previousPage;
                }


                // The edit mode needs both the referrer path and action=edit; it takes the price parts
                // in session from the booking, otherwise they start from zero.
                if (previousPage == "/Confirmation-4.aspx"
                    && Request.QueryString["action"] == "edit")
                {

                    List<Reservation> list =
                        (List<Reservation>)Session["MyReservations"];
                    // The index was stored when a row was selected on the confirmation page.
                    int index = (int)Session["SelectedResIndex"];
                    Reservation singleRes = list[index];

                    //display the reservation in the controls
                    ddlPerformance.SelectedValue = singleRes.PerformanceId;

                    // The date list is matched on DateTime.ToString, so its item values must use
                    // the same format.
                    ddlDate.SelectedValue = singleRes.PerformDate.ToString();

                    rblZones.SelectedValue = singleRes.ZoneId;

                    chkMember.Checked = singleRes.IsMember;

                    txtNoOfTickets.Text = singleRes.Tickets.ToString();

                    lblBasePrice.Text = singleRes.BasePrice.ToString();

                    lblZonePrice.Text = singleRes.ZonePrice.ToString();
                    lblDiscount.Text = singleRes.Discount.ToString();
                    lblUnitPrice.Text = singleRes.UnitPrice.ToString();
                    Session["BasePrice"] = singleRes.BasePrice;
                    Session["ZonePrice"] = singleRes.ZonePrice;
                    Session["Discount"] = singleRes.Discount;
                    Session["UnitPrice"] = singleRes.UnitPrice;

                }
                else
                {
                    //the first time page loaded, in the beginning
                    //initial session state
                    Session["BasePrice"] = decimal.Zero;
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
            if (ddlPerformance.SelectedIndex == 0)
                return;
            DataView view = (DataView)SqlDataSource_Performance.
                Select(DataSourceSelectArguments.Empty);
            // The filter is built from the selected value, quoted so that any identifier fits; view[0]
            // then expects exactly one matching row.
            view.RowFilter =
                "PerformanceId = '" + ddlPerformance.SelectedValue + "'";
            //select only performance records for the specified performance

            //retrieving the basePrice from the row in Dataview
            DataRowView row = view[0];
            basePrice = (decimal)row["BasePrice"];

            //display basePrice in label
            lblBasePrice.Text = basePrice.ToString();

            //record the value to a session state
            Session["BasePrice"] = basePrice;

            // Unit price is base plus zone less discount, for example 50 + 25 - 10 = 65; each
            // handler recomputes it from session so the order of the picks does not matter.
            unitPrice = (decimal)Session["BasePrice"] +
                       (decimal)Session["ZonePrice"] - (decimal)Session["Discount"];
            lblUnitPrice.Text = unitPrice.ToString();
            Session["UnitPrice"] = unitPrice;

        }

        protected void rblZones_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataView view = (DataView)SqlDataSource_Zone.
                  Select(DataSourceSelectArguments.Empty);
            // Zone prices come from the database here, rather than the fixed switch used in
            // Reservation-3.
            view.RowFilter =
                "ZoneId = " + rblZones.SelectedValue;


            DataRowView row = view[0];
            zonePrice = (decimal)row["ZonePrice"];

            lblZonePrice.Text = zonePrice.ToString();

            Session["ZonePrice"] = zonePrice;

            unitPrice = (decimal)Session["BasePrice"] + (decimal)Session["ZonePrice"] - (decimal)Session["Discount"];
            lblUnitPrice.Text = unitPrice.ToString();
            Session["UnitPrice"] = unitPrice;
        }

        /// <summary>
        /// Runs for every day cell, so the date query repeats on each cell in the calendar.
        /// </summary>
        protected void calPerformDate_DayRender(object sender, DayRenderEventArgs e)
        {
            //mark performDate as green, according the db result,
            //not just knowing it's a weekend
            if (IsPostBack && ddlPerformance.SelectedIndex > 0)
            {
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
                    // The comparison uses the short date text, so time parts on the stored dates
                    // are ignored.
                    if (((DateTime)row["PerformDate"]).ToShortDateString()
                        == (e.Day.Date.ToShortDateString()))
                        e.Cell.BackColor = System.Drawing.Color.Green;
                }
            }


        }

        protected void chkMember_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking leaves discount at its field default of zero, since a new page object is
            // built on each request.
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
            if (calPerformDate.SelectedDate == DateTime.MinValue)
            {

            }

            //record all necessary information in a new object
            string performanceId = ddlPerformance.SelectedValue;
            string performance = ddlPerformance.SelectedItem.ToString();
            // DateTime.Parse throws if no date has been picked in the list.
            DateTime performDate = DateTime.Parse(ddlDate.SelectedValue);
            string zoneId = rblZones.SelectedValue;
            string zone = rblZones.SelectedItem.ToString();
            bool isMember = chkMember.Checked;
            // int.Parse throws on empty or non numeric ticket text; validators on the page are
            // meant to stop such posts.
            int tickets = int.Parse(txtNoOfTickets.Text);
            basePrice = (decimal)Session["BasePrice"];
            zonePrice = (decimal)Session["ZonePrice"];
            discount = (decimal)Session["Discount"];
            unitPrice = (decimal)Session["UnitPrice"];


            Reservation singleRes = new Reservation(performanceId, performance,
                performDate, zoneId, zone, isMember, tickets, basePrice,
                zonePrice, discount, unitPrice);

            //the orderRequest is going to be stored in a session state object
            List<Reservation> myReservations =
                (List<Reservation>)Session["MyReservations"];
            if (myReservations == null)
            {
                myReservations = new List<Reservation>();
            }

            // The view state value is used here because the referrer on this postback is this page
            // itself.
            string previousPage = (string)ViewState["PreviousPageName"];
            if (previousPage == "/Confirmation-4.aspx"
                    && Request.QueryString["action"] == "edit")
            {
                int index = (int)Session["SelectedResIndex"];
                // In edit mode the old booking is removed and the new one is appended, so an
                // edited booking moves to the end of the list.
                myReservations.RemoveAt(index);
                //clear the session state for it won't be used anymore
                Session["SelectedResIndex"] = null;
            }

            myReservations.Add(singleRes);

            //store it in session state
            Session["MyReservations"] = myReservations;

            //redirect to a new page Confirmation-4.aspx
            Response.Redirect("Confirmation-4.aspx");

        }

        protected void btnClear_Click(object sender, EventArgs e)
        {
            // Index -1 clears the selection in each list control.
            ddlPerformance.SelectedIndex = -1;
            calPerformDate.SelectedDates.Clear();
            rblZones.SelectedIndex = -1;
            chkMember.Checked = false;
            txtNoOfTickets.Text = string.Empty;
            Session["BasePrice"] = decimal.Zero;
            Session["ZonePrice"] = decimal.Zero;
            Session["Discount"] = decimal.Zero;
            //loop through all the labels in the page
            foreach (Control ctrl in form1.Controls)
            {
                if (ctrl is Label)
                {
                    Label lbl = (Label)ctrl;
                    lbl.Text = string.Empty;
                }
            }
        }
    }
}
