namespace Theater
{
    public partial class Reservation_4
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.DropDownList ddlPerformance;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator reqPerformance;

        protected global::System.Web.UI.WebControls.DropDownList ddlDate;

        protected global::System.Web.UI.WebControls.Calendar calPerformDate;

        protected global::System.Web.UI.WebControls.RadioButtonList rblZones;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator reqZone;

        protected global::System.Web.UI.WebControls.CheckBox chkMember;

        protected global::System.Web.UI.WebControls.TextBox txtNoOfTickets;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator reqTickets;

        protected global::System.Web.UI.WebControls.CompareValidator cmpTickets;

        protected global::System.Web.UI.WebControls.Button btnClear;

        protected global::System.Web.UI.WebControls.Button btnContinue;

        protected global::System.Web.UI.WebControls.Label lblBasePrice;

        protected global::System.Web.UI.WebControls.Label lblZonePrice;

        protected global::System.Web.UI.WebControls.Label lblDiscount;

        protected global::System.Web.UI.WebControls.Label lblUnitPrice;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource_Performance;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource_Dates;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource_DateList;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource_Zone;
    }
}
