namespace KPI.Controls
{
    public partial class PageingControl
    {
        protected global::System.Web.UI.WebControls.Literal lTotalRecords;
        protected global::System.Web.UI.WebControls.Literal lPageIndex;
        protected global::System.Web.UI.WebControls.Literal lPageCount;
        protected global::System.Web.UI.WebControls.LinkButton btnpre;
        protected global::System.Web.UI.WebControls.LinkButton btnnext;
        protected global::System.Web.UI.WebControls.TextBox txtGotoPage;
        protected global::System.Web.UI.WebControls.LinkButton lbtnGotoPage;
    }
}
