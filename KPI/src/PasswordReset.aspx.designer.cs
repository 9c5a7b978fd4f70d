namespace KPI {
    public partial class PasswordReset {
        protected global::KPI.Controls.Messages Messages1;
        protected global::System.Web.UI.WebControls.TextBox txtPwdOld;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvPwdOld;
        protected global::System.Web.UI.WebControls.TextBox txtPwd;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvPwd;
        protected global::System.Web.UI.WebControls.TextBox txtPwdRe;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvPwdRe;
        protected global::System.Web.UI.WebControls.Button btnUpdate;
        protected global::System.Web.UI.WebControls.CompareValidator cvPwd;
    }
}
