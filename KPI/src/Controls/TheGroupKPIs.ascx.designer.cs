namespace KPI.Controls
{
    public partial class TheGroupKPIs
    {
        protected global::System.Web.UI.WebControls.Literal lGroupName;
        protected global::System.Web.UI.WebControls.Repeater rptKPIs;
        protected global::System.Web.UI.WebControls.PlaceHolder phNoKPI;
    }
}
