namespace KPI
{
    public partial class MailInboxEx
    {
        protected global::KPI.Controls.Messages Messages1;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Literal lTotalRecords;
        protected global::System.Web.UI.WebControls.Literal lPageIndex;
        protected global::System.Web.UI.WebControls.Literal lPageCount;
        protected global::System.Web.UI.WebControls.LinkButton lbtnPrePage;
        protected global::System.Web.UI.WebControls.LinkButton lbtnNextPage;
        protected global::System.Web.UI.WebControls.TextBox txtGotoPage;
        protected global::System.Web.UI.WebControls.LinkButton lbtnGotoPage;
        protected global::System.Web.UI.WebControls.ListView listMails;
    }
}
