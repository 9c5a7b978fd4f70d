namespace KPI
{
    public partial class DynamicWorkDetail
    {
        protected global::System.Web.UI.WebControls.Label lbTitle;

        protected global::System.Web.UI.WebControls.Label LbAddtime;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PanelDetail;

        protected global::System.Web.UI.WebControls.Button btnEdit;

        protected global::System.Web.UI.WebControls.Button btnReturn;
    }
}
