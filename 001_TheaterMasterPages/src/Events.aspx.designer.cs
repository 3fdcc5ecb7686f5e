namespace Theater_MasterPages
{
    public partial class Events
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Button btnAll;

        protected global::System.Web.UI.WebControls.Repeater rptLinks;

        protected global::System.Web.UI.WebControls.Button btnFilterByMonth;

        protected global::System.Web.UI.WebControls.Calendar calFilterByMonth;

        protected global::System.Web.UI.WebControls.Repeater rptEvents;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource_Performance;
    }
}
