namespace KPI
{
    public partial class Index
    {
        protected global::KPI.Controls.GroupNav groupNav;

        protected global::System.Web.UI.WebControls.Repeater rptGroupKPIs;
    }
}
