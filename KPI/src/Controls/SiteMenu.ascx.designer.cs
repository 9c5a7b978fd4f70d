namespace KPI.Controls
{
    public partial class SiteMenu
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl menucontainer;
    }
}
