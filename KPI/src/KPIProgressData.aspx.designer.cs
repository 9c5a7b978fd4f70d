namespace KPI {
    public partial class KPIProgressData {
        protected global::System.Web.UI.WebControls.DropDownList ddlGroups;
        protected global::System.Web.UI.WebControls.Button btnExport;
        protected global::System.Web.UI.WebControls.Repeater rptGroupKPIProgressData;
    }
}
