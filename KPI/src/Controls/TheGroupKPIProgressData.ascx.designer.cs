namespace KPI.Controls
{
    public partial class TheGroupKPIProgressData
    {
        protected global::System.Web.UI.WebControls.Repeater rptKPIProgressData;
    }
}
