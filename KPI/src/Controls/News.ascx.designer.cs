namespace KPI.Controls
{
    public partial class News
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl fsNews;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl newscontainer;
    }
}
