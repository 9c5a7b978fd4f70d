namespace KPI {
    public partial class KPIList {
        protected global::KPI.Controls.Messages Messages1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl groupnavpanel;
        protected global::KPI.Controls.GroupNav groupNav;
        protected global::System.Web.UI.WebControls.Repeater rptGroupKPIs;
    }
}
