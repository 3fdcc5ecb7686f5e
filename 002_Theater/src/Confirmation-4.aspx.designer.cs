namespace Theater
{
    public partial class Confirmation_4
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.ListBox lstMyReservations;

        protected global::System.Web.UI.WebControls.Button btnRemove;

        protected global::System.Web.UI.WebControls.Button btnChange;

        protected global::System.Web.UI.WebControls.Button btnAdd;

        protected global::System.Web.UI.WebControls.Button btnConfirm;

        protected global::System.Web.UI.WebControls.Label lblConfirm;
    }
}
