/*
 * Shows performances from SqlDataSource_Performance in a repeater and swaps its SELECT to filter
 * by one performance, by calendar month, or to show all. A qsPerformId query string, sent by the
 * reservation page's detail button, narrows the list to one row. Each item's Reserve button
 * redirects to the reservation page with that id and marks Session SourcePage so the page
 * preselects it. Stored image bytes are inlined as data URIs while rows bind.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Theater_MasterPages { 
    public partial class Events : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["qsPerformId"] != null)
            {
                string performanceId = Request.QueryString["qsPerformId"];
                SqlDataSource_Performance.SelectCommand = "SELECT * FROM [Performance] Where PerformanceId = @PerformanceId";
                // Parameters are cleared first so only this one PerformanceId parameter is
                // present.
                SqlDataSource_Performance.SelectParameters.Clear();
                SqlDataSource_Performance.SelectParameters.Add("PerformanceId", performanceId);
            }
        }

        protected void btnReserve_Click(object sender, CommandEventArgs e)
        {
            string performanceId = e.CommandArgument.ToString();
            // Reservation-5 preselects the performance only when this marker equals Events and a
            // performanceId is in the query string.
            Session["SourcePage"] = "Events";

            Response.Redirect("Reservation-5.aspx?performanceId=" + performanceId);
        }

        protected void btnFilterByMonth_Click(object sender, EventArgs e)
        {
            // Uses the month the calendar is showing, not a selected day, and matches that month
            // in any year; viewing any March gives Month(PerformDate) = 3.
            SqlDataSource_Performance.SelectCommand = "SELECT * FROM [Performance] Where PerformanceId IN (Select PerformanceId From PerformDate WHERE Month(PerformDate) = " + calFilterByMonth.VisibleDate.Month.ToString() + ")ORDER BY PerformanceName";
        }

        protected void btnAll_Click(object sender, EventArgs e)
        {
            SqlDataSource_Performance.SelectCommand = "SELECT * FROM [Performance] ORDER BY PerformanceName";
        }

        protected void rptEvents_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.DataItem != null)
            {
                DataRowView dRowView = (DataRowView)e.Item.DataItem;

                if (dRowView["Image"] != System.DBNull.Value)
                {
                    // The bytes are embedded straight into the image URL, so no separate image
                    // request is made.
                    string imageAsBase64 = "data:image/jpg;base64," + Convert.ToBase64String((byte[])dRowView["Image"]);
                    Image imgPerformance = (e.Item.FindControl("imgPerformance") as Image);
                    imgPerformance.ImageUrl = imageAsBase64;
                }
                else
                {
                    Image imgPerformance = (e.Item.FindControl("imgPerformance") as Image);
                    // Rows without an image hide the control rather than render an empty source.
                    imgPerformance.Visible = false;
                }
            }
        }
    }
}
