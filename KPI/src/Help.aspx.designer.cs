namespace KPI
{
    public partial class Help
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl contentforunitadministrator;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl contentforadministrator;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl contentforvisitors;
    }
}
