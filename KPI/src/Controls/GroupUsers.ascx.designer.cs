namespace KPI.Controls
{
    public partial class GroupUsers
    {
        protected global::System.Web.UI.WebControls.Repeater rptGroupCategory;
    }
}
