namespace KPI.Controls
{
    public partial class GroupNav
    {
        protected global::System.Web.UI.WebControls.Repeater rptGroupCategory;
    }
}
