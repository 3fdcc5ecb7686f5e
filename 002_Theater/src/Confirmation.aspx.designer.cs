namespace Theater
{
    public partial class Confirmation
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblReservation;

        protected global::System.Web.UI.WebControls.Button btnChange;

        protected global::System.Web.UI.WebControls.Button btnConfirm;

        protected global::System.Web.UI.WebControls.Label lblConfirm;
    }
}
