namespace KPI
{
    public partial class EndOfTheYearAppraisal
    {
        protected global::KPI.Controls.Messages Messages1;

        protected global::System.Web.UI.WebControls.Literal lGroup;

        protected global::System.Web.UI.WebControls.Literal lKPIContent;

        protected global::System.Web.UI.WebControls.Button btnExpand_KPIContent;

        protected global::System.Web.UI.WebControls.Literal lQuarter1Progress;

        protected global::System.Web.UI.WebControls.Button btnExpand_Quarter1;

        protected global::System.Web.UI.WebControls.Literal lQuarter2Progress;

        protected global::System.Web.UI.WebControls.Button btnExpand_Quarter2;

        protected global::System.Web.UI.WebControls.Literal lQuarter3Progress;

        protected global::System.Web.UI.WebControls.Button btnExpand_Quarter3;

        protected global::System.Web.UI.WebControls.Literal lQuarter4Progress;

        protected global::System.Web.UI.WebControls.Button btnExpand_Quarter4;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell cell_kpicontent_progress;

        protected global::System.Web.UI.WebControls.Literal lKPIContent_Full;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell cell_quarter1progress;

        protected global::System.Web.UI.WebControls.Literal lQuarter1Progress_Full;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell cell_quarter2progress;

        protected global::System.Web.UI.WebControls.Literal lQuarter2Progress_Full;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell cell_quarter3progress;

        protected global::System.Web.UI.WebControls.Literal lQuarter3Progress_Full;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell cell_quarter4progress;

        protected global::System.Web.UI.WebControls.Literal lQuarter4Progress_Full;

        protected global::CKEditor.NET.CKEditorControl CKEditorEndOfTheYearAssessment;

        protected global::System.Web.UI.WebControls.RadioButtonList rblKPIProgressState;

        protected global::System.Web.UI.WebControls.TextBox txtKPIProgressRemark;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvEndOfTheYearAssessment;

        protected global::System.Web.UI.WebControls.CustomValidator cusvEndOfTheYearAssessment;

        protected global::System.Web.UI.WebControls.Button btnSubmit;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
