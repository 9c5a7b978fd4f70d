namespace KPI
{
    public partial class KPIDetail
    {
        protected global::KPI.Controls.Messages Messages1;

        protected global::System.Web.UI.WebControls.Literal lorgKPIContent;

        protected global::System.Web.UI.WebControls.Literal lorgKPIActionPlan;

        protected global::System.Web.UI.WebControls.Literal lorgKPIStartTime;

        protected global::System.Web.UI.WebControls.Literal lorgKPIFinishTime;

        protected global::System.Web.UI.WebControls.Literal lorgKPIResponseDept;

        protected global::System.Web.UI.WebControls.Literal lorgKPIResponsablePerson;

        protected global::System.Web.UI.WebControls.Literal lorgKPIRPTel;

        protected global::System.Web.UI.WebControls.Literal lorgKPIResponsibleLeadership;

        protected global::System.Web.UI.WebControls.Literal lorgKPIRLTel;

        protected global::System.Web.UI.WebControls.Literal lUpdatedKPIContent;

        protected global::System.Web.UI.WebControls.Literal lUpdatedKPIActionPlan;

        protected global::System.Web.UI.WebControls.Literal lUpdatedKPIStartTime;

        protected global::System.Web.UI.WebControls.Literal lUpdatedKPIFinishTime;

        protected global::System.Web.UI.WebControls.Literal lUpdatedKPIResponseDept;

        protected global::System.Web.UI.WebControls.Literal lUpdatedKPIResponsablePerson;

        protected global::System.Web.UI.WebControls.Literal lUpdatedKPIRPTel;

        protected global::System.Web.UI.WebControls.Literal lUpdatedKPIResponsibleLeadership;

        protected global::System.Web.UI.WebControls.Literal lUpdatedKPIRLTel;

        protected global::System.Web.UI.WebControls.Button btnAgree;

        protected global::System.Web.UI.WebControls.Button btnNotAgree;

        protected global::System.Web.UI.WebControls.Button btnReturn;
    }
}
