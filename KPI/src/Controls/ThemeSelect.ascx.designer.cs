namespace KPI.Controls
{
    public partial class ThemeSelect
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlTheme;
    }
}
