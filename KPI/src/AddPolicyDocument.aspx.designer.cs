namespace KPI
{
    public partial class PolicyDocuments
    {
        protected global::System.Web.UI.WebControls.Literal lTitle;

        protected global::System.Web.UI.WebControls.HiddenField pdAddtime;

        protected global::System.Web.UI.WebControls.TextBox PolicyDocumentTitle;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvUserName;

        protected global::System.Web.UI.WebControls.TextBox PolicyDocumentContent;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnReturn;

        protected global::System.Web.UI.WebControls.Literal ltrMsg;
    }
}
