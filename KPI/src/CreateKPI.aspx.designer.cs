namespace KPI
{
    public partial class CreateKPI
    {
        protected global::KPI.Controls.Messages Messages1;
        protected global::System.Web.UI.WebControls.TextBox txtKPIContent;
        protected global::System.Web.UI.WebControls.TextBox txtActionPlan;
        protected global::System.Web.UI.WebControls.TextBox txtKPIStartTime;
        protected global::System.Web.UI.WebControls.TextBox txtKPIFinishTime;
        protected global::System.Web.UI.WebControls.TextBox txtKPIResponseDept;
        protected global::System.Web.UI.WebControls.TextBox txtKPIResponsablePerson;
        protected global::System.Web.UI.WebControls.TextBox txtKPIRPTel;
        protected global::System.Web.UI.WebControls.TextBox txtKPIResponsibleLeadership;
        protected global::System.Web.UI.WebControls.TextBox txtKPIRLTel;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnSaveAndContinue;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvKPIContent;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvActionPlan;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvKPIStartTime;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvKPIFinishTime;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvKPIResponseDept;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvKPIResponsablePerson;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvKPIResponsibleLeadership;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.CustomValidator cusvKPIContent;
        protected global::System.Web.UI.WebControls.CustomValidator cusvActionPlan;
    }
}
