namespace KPI
{
    public partial class AddDynamicWork
    {
        protected global::System.Web.UI.WebControls.Literal lTitle;

        protected global::System.Web.UI.WebControls.HiddenField pdAddtime;

        protected global::System.Web.UI.WebControls.TextBox WorkNewTitle;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvUserName;

        protected global::System.Web.UI.WebControls.TextBox WorkNewContent;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnReturn;

        protected global::System.Web.UI.WebControls.Literal ltrMsg;
    }
}
