namespace KPI
{
    public partial class MailDetail
    {
        protected global::KPI.Controls.Messages Messages1;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.WebControls.Button btnReply;

        protected global::System.Web.UI.WebControls.Button btnBack;

        protected global::System.Web.UI.WebControls.Literal lMailSubject;

        protected global::System.Web.UI.WebControls.Literal lMailSender;

        protected global::System.Web.UI.WebControls.Literal lMailSentTime;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor hlMailAttFile;

        protected global::System.Web.UI.WebControls.Literal lMailContent;
    }
}
