namespace KPI
{
    public partial class ProgressDetail
    {
        protected global::KPI.Controls.Messages Messages1;

        protected global::System.Web.UI.WebControls.Literal lKPIContent;

        protected global::System.Web.UI.WebControls.Literal lProgress;

        protected global::System.Web.UI.WebControls.Literal lProgressUpdated;

        protected global::System.Web.UI.WebControls.Button btnAgree;

        protected global::System.Web.UI.WebControls.Button btnNotAgree;

        protected global::System.Web.UI.WebControls.Button btnReturn;
    }
}
