namespace KPI
{
    public partial class Login
    {
        protected global::System.Web.UI.WebControls.TextBox txtUserName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvUserName;
        protected global::System.Web.UI.WebControls.TextBox txtPwd;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvPwd;
        protected global::System.Web.UI.WebControls.CheckBox chbAutoLogin;
        protected global::System.Web.UI.WebControls.Button btnLogin;
    }
}
