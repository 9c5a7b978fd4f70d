namespace KPI {
    public partial class ProgressEdit {
        protected global::KPI.Controls.Messages Messages1;
        protected global::System.Web.UI.WebControls.Literal lSeason;
        protected global::System.Web.UI.WebControls.Literal lKPIContent;
        protected global::CKEditor.NET.CKEditorControl CKEditorProgressContent;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvProgressContent;
        protected global::System.Web.UI.WebControls.CustomValidator cusvProgressContent;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
