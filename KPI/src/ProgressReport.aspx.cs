/*
 * Lets a unit administrator report the current quarter's progress on one KPI. Page_Init admits the
 * user only for the listed KPI states and only while the current time lies between the KPI's start
 * and finish. Page_Load shows the quarter label, preloads any progress already given for the
 * quarter and sets up the CKEditor with a CKFinder file browser. Submitting saves a new
 * KPIProgress with only the current quarter filled, then updates the KPI's state and ends
 * reporting once the quarter reaches the KPI's finish. Page_Unload disposes the two lazily created
 * repositories and the editor.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DataAccess.Models;
using DataAccess.Repository.Interface;
using DataAccess.Repository;
using CKFinder;

namespace KPI
{
    public partial class ProgressReport : BasePage
    {
        private IKPIProgressRepository _KPIProgressRepository = null;
        private IKPIRepository _KPIRepository = null;
        private DataAccess.Models.KPI _TheKPI = null;

        public int TheKPIID
        {
            get { return CommonHelper.QueryStringInt("kpiid"); }
        }

        public DataAccess.Models.KPI TheKPI
        {
            get
            {
                // Loads once per request, and this first load also creates _KPIRepository, which
                // btnSubmit_Click later uses for UpdateKPI.
                if (this._TheKPI == null && this.TheKPIID > 0)
                {
                    if (this._KPIRepository == null)
                    {
                        this._KPIRepository = new KPIRepository();
                    }

                    this._TheKPI = this._KPIRepository.GetTheKPI(this.TheKPIID);
                }

                return this._TheKPI;
            }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            bool canReport = false;

            if (this.TheCurrentLoginUser != null && this.TheCurrentLoginUser.RoleName.Equals("unitadministrators") && this.TheKPI != null)
            {
                // Reporting is open in the approved state, the listed modification states and the
                // progress states that follow a report or a review. Any other state, such as
                // review_pending or progress_report_end, sends the user back to the list.
                if (this.TheKPI.CurrentState == "review_approved"
                    || this.TheKPI.CurrentState == "kpi_of_modification_request_review_not_approved"
                    || this.TheKPI.CurrentState == "kpi_of_modification_modified"
                    || this.TheKPI.CurrentState == "kpi_of_modification_modified_review_approved"
                    || this.TheKPI.CurrentState == "kpi_of_modification_modified_review_not_approved"
                    || this.TheKPI.CurrentState == "progress_of_reporting"
                    || this.TheKPI.CurrentState == "progress_of_modification_modified_review_approved"
                    || this.TheKPI.CurrentState == "progress_of_modification_modified_review_not_approved"
                    || this.TheKPI.CurrentState == "progress_of_modification_request_review_not_approved")
                {
                    // StartTime and FinishTime are nullable, and a lifted comparison with null is
                    // false, so a KPI missing either date can never be reported on.
                    canReport = this.TheKPI.StartTime <= DateTime.Now && this.TheKPI.FinishTime >= DateTime.Now;
                }
            }

            if (!canReport)
            {
                // Response.Redirect ends the request, so nothing else runs for users who may not
                // report.
                Response.Redirect(this.TheKPI != null ? "~/KPIList.aspx?groupid=" + this.TheKPI.GroupID.ToString() : "~/KPIList.aspx");
            }
        }

        protected void cusvProgressContent_ServerValidate(object source, ServerValidateEventArgs args)
        {
            try
            {
                // Null input makes Length throw, and the catch marks it invalid. A 300-character
                // text passes and a 301-character text fails.
                args.IsValid = args.Value.Length <= 300;
            }
            catch
            {
                args.IsValid = false;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.lSeason.Text = CommonHelper.GetSeason();

                this.BindData();

                // Set up only on the first load; the file browser is rooted at /ckfinder/ and
                // thumbnails cannot be picked.
                FileBrowser fileBrowser = new FileBrowser();
	            fileBrowser.BasePath = "/ckfinder/";
	            fileBrowser.DisableThumbnailSelection = true;
                fileBrowser.SetupCKEditor(this.CKEditorProgressContent);
            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            if (this.Page.IsValid)
            {
                if (this.TheKPI != null)
                {
                    // A fresh record is built rather than an edit of TheKPIProgress. Only the
                    // quarter matching the current season gets the editor text; the other quarters
                    // stay unset.
                    KPIProgress kpiProgress = new KPIProgress();
                    kpiProgress.KPIID = this.TheKPIID;
                    kpiProgress.KPIProgressAddTime = DateTime.Now;
                    kpiProgress.KPIProgressState = "processing";
 
                    string season = CommonHelper.GetSeason();

                    if (season == "一季度")
                    {
                        kpiProgress.Quarter1Progress = this.CKEditorProgressContent.Text;
                    }
                    if (season == "二季度")
                    {
                        kpiProgress.Quarter2Progress = this.CKEditorProgressContent.Text;
                    }
                    if (season == "三季度")
                    {
                        kpiProgress.Quarter3Progress = this.CKEditorProgressContent.Text;
                    }
                    if (season == "四季度")
                    {
                        kpiProgress.Quarter4Progress = this.CKEditorProgressContent.Text;
                    }

                    if (this._KPIProgressRepository == null)
                    {
                        this._KPIProgressRepository = new KPIProgressRepository();
                    }

                    // The second argument is false here, while the approval on the progress review
                    // page passes true.
                    if (this._KPIProgressRepository.SaveKPIProgress(kpiProgress, false))
                    {
                        this.TheKPI.PreState = this.TheKPI.CurrentState;
                        // The state first becomes progress_of_reporting. It is then raised to
                        // progress_report_end when the current quarter's end falls on or after the
                        // finish time.
                        this.TheKPI.CurrentState = "progress_of_reporting";

                        if (season == "一季度")
                        {
                            // quarterEnd is midnight at the start of the quarter's last day.
                            // Example: a FinishTime in May reported in the first quarter gives 31
                            // March < May, so reporting stays open; the same KPI reported in the
                            // second quarter gives 30 June >= May, so reporting ends.
                            DateTime quarterEnd = new DateTime(DateTime.Now.Year, 3, DateTime.DaysInMonth(DateTime.Now.Year, 3));
                            if (quarterEnd >= this.TheKPI.FinishTime)
                            {
                                this.TheKPI.CurrentState = "progress_report_end";
                            }
                        }
                        else if (season == "二季度")
                        {
                            DateTime quarterEnd = new DateTime(DateTime.Now.Year, 6, DateTime.DaysInMonth(DateTime.Now.Year, 6));
                            if (quarterEnd >= this.TheKPI.FinishTime)
                            {
                                this.TheKPI.CurrentState = "progress_report_end";
                            }
                        }
                        else if (season == "三季度")
                        {
                            DateTime quarterEnd = new DateTime(DateTime.Now.Year, 9, DateTime.DaysInMonth(DateTime.Now.Year, 9));
                            if (quarterEnd >= this.TheKPI.FinishTime)
                            {
                                this.TheKPI.CurrentState = "progress_report_end";
                            }
                        }
                        else if (season == "四季度")
                        {
                            // The fourth quarter always ends reporting, whatever the finish time.
                            this.TheKPI.CurrentState = "progress_report_end";
                        }

                        // _KPIRepository is non-null because Page_Init read TheKPI, which created
                        // it.
                        if (this._KPIRepository.UpdateKPI(this.TheKPI, false))
                        {
                            Response.Redirect("~/KPIList.aspx?groupid=" + this.TheKPI.GroupID.ToString());
                        }
                        else
                        {
                            this.ShowMessage("进度上报时遇到错误,请稍后再试或联系相关技术人员.", true);
                        }
                    }
                    else
                    {
                        this.ShowMessage("进度上报时遇到错误,请稍后再试或联系相关技术人员.", true);
                    }
                }
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // TheKPI is non-null here, since Page_Init redirects when it is missing.
            Response.Redirect("~/KPIList.aspx?groupid=" + this.TheKPI.GroupID.ToString());
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            if (this._KPIProgressRepository != null)
            {
                this._KPIProgressRepository.Dispose();
            }

            if (this._KPIRepository != null)
            {
                this._KPIRepository.Dispose();
            }

            if (this.CKEditorProgressContent != null)
            {
                this.CKEditorProgressContent.Dispose();
            }
        }

        #region private methods

        private void BindData()
        {
            if (this.TheKPI != null)
            {
                this.lKPIContent.Text = this.TheKPI.KPIContent;

                if (this.TheKPI.TheKPIProgress != null)
                {
                    string season = CommonHelper.GetSeason();
                    // Set when the current quarter already holds non-blank progress. The editor is
                    // then filled with that progress and locked, and the submit button is hidden,
                    // so on this page each quarter is reported only once.
                    bool isPublished = false;

                    if (season == "一季度")
                    {
                        if (!string.IsNullOrWhiteSpace(this.TheKPI.TheKPIProgress.Quarter1Progress))
                        {
                            this.CKEditorProgressContent.Text = this.TheKPI.TheKPIProgress.Quarter1Progress;
                            isPublished = true;
                        }
                    }

                    if (season == "二季度")
                    {
                        if (!string.IsNullOrWhiteSpace(this.TheKPI.TheKPIProgress.Quarter2Progress))
                        {
                            this.CKEditorProgressContent.Text = this.TheKPI.TheKPIProgress.Quarter2Progress;
                            isPublished = true;
                        }
                    }

                    if (season == "三季度")
                    {
                        if (!string.IsNullOrWhiteSpace(this.TheKPI.TheKPIProgress.Quarter3Progress))
                        {
                            this.CKEditorProgressContent.Text = this.TheKPI.TheKPIProgress.Quarter3Progress;
                            isPublished = true;
                        }
                    }

                    if (season == "四季度")
                    {
                        if (!string.IsNullOrWhiteSpace(this.TheKPI.TheKPIProgress.Quarter4Progress))
                        {
                            this.CKEditorProgressContent.Text = this.TheKPI.TheKPIProgress.Quarter4Progress;
                            isPublished = true;
                        }
                    }

                    if (isPublished)
                    {
                        this.CKEditorProgressContent.ReadOnly = true;
                        this.btnSubmit.Visible = false;
                    }
                }
            }
            else
            {
                // Without a KPI nothing can be submitted, so the button is hidden.
                btnSubmit.Visible = false;
            }
        }

        #endregion
    }
}
