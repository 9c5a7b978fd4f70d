namespace KPI
{
    public partial class WriteMail
    {
        protected global::KPI.Controls.Messages Messages1;
        protected global::KPI.Controls.GroupUsers GroupUsers1;
        protected global::System.Web.UI.WebControls.HiddenField hfMailRecievers;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl writemail_recievercontainer_recievers;
        protected global::System.Web.UI.WebControls.TextBox txtMailSubject;
        protected global::System.Web.UI.WebControls.FileUpload fuMailAtt;
        protected global::CKEditor.NET.CKEditorControl CKEditorMailContent;
        protected global::System.Web.UI.WebControls.Button btnSend;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvMailSubject;
    }
}
