/*
 * Lets a unit administrator write the progress text of one KPI for the current quarter and send it
 * for review. The KPI id comes from the kpiid query value, and TheKPI loads the KPI on first use,
 * creating the KPI repository that btnSubmit_Click later uses to save the changed state. Page_Init
 * admits only unitadministrators whose KPI is in one of three progress-modification states.
 * Page_Load sets up the CKEditor with CKFinder and fills it with the stored text for the current
 * quarter. On submit only that quarter's field is sent to the progress repository, then the KPI
 * moves to pending review and administrators are notified.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess.Repository;
using DataAccess.Models;

namespace KPI {
    public partial class ProgressEdit : BasePage {
        private IKPIProgressRepository _KPIProgressRepository;
        private IKPIRepository _KPIRepository;
        /// <summary>
        /// Cached by TheKPI; stays null when kpiid is missing or no KPI matches.
        /// </summary>
        private DataAccess.Models.KPI _TheKPI;
        private int _TheKPIID;

        /// <summary>
        /// 绑定数据.
        /// </summary>
        private void BindData() {
            if (TheKPI != null) {
                this.lKPIContent.Text = TheKPI.KPIContent;              
                string season = CommonHelper.GetSeason();
                if (TheKPI.TheKPIProgress != null) {
                    // The season label picks which quarter's stored text is edited. A label
                    // outside the four quarter names leaves the editor empty, as does a missing
                    // progress record.
                    switch (season) {
                        case "一季度":
                            this.CKEditorProgressContent.Text = TheKPI.TheKPIProgress.Quarter1Progress ?? string.Empty;
                            break;
                        case "二季度":
                            this.CKEditorProgressContent.Text = TheKPI.TheKPIProgress.Quarter2Progress ?? string.Empty;
                            break;
                        case "三季度":
                            this.CKEditorProgressContent.Text = TheKPI.TheKPIProgress.Quarter3Progress ?? string.Empty;
                            break;
                        case "四季度":
                            this.CKEditorProgressContent.Text = TheKPI.TheKPIProgress.Quarter4Progress ?? string.Empty;
                            break;
                    }
                }
            }
        }
        protected void cusvProgressContent_ServerValidate(object source, System.Web.UI.WebControls.ServerValidateEventArgs args) {
            try {
                // Caps the submitted text at 300 characters; if Value is null, Length throws and
                // the catch marks the input invalid.
                args.IsValid = args.Value.Length <= 300;
            }
            catch {
                args.IsValid = false;
            }
        }
       
        #region 响应按钮事件

        protected void btnCancel_Click(object sender, EventArgs e) {
            // Relies on TheKPI being set, which Page_Init ensures by redirecting when it is not.
            this.Response.Redirect("~/KPIList.aspx?groupid=" + this.TheKPI.GroupID.ToString());
        }

        protected void btnSubmit_Click(object sender, EventArgs e) {
            if (this.Page.IsValid && TheKPI != null) {
                // 更新完成进度
                KPIProgressForUpdate theUpdatedKPIProgress = new KPIProgressForUpdate() {
                    KPIID = TheKPIID,
                    UpdateKPIProgressTime = DateTime.Now
                };
                
                // Only the current quarter's Updated property is set; the other three quarter
                // properties stay unset.
                string season = CommonHelper.GetSeason();
                switch (season) {
                    case "一季度":
                        theUpdatedKPIProgress.UpdatedQuarter1Progress = this.CKEditorProgressContent.Text;
                        break;
                    case "二季度":
                        theUpdatedKPIProgress.UpdatedQuarter2Progress = this.CKEditorProgressContent.Text;
                        break;
                    case "三季度":
                        theUpdatedKPIProgress.UpdatedQuarter3Progress = this.CKEditorProgressContent.Text;
                        break;
                    case "四季度":
                        theUpdatedKPIProgress.UpdatedQuarter4Progress = this.CKEditorProgressContent.Text;
                        break;
                }  
              
                if (_KPIProgressRepository == null) {
                    _KPIProgressRepository = new KPIProgressRepository();
                }         
                if (_KPIProgressRepository.SaveKPIProgressForUpdate(theUpdatedKPIProgress)) {
                    // PreState keeps the state from before this edit. The KPI then enters the
                    // pending-review state, which Page_Init still accepts, so the unit can edit
                    // again before the review happens.
                    this.TheKPI.PreState = this.TheKPI.CurrentState;
                    this.TheKPI.CurrentState = "progress_of_modification_modified_review_pending";
                   
                    // _KPIRepository is non-null here because reading TheKPI in the guard above
                    // created it.
                    if (this._KPIRepository.UpdateKPI(this.TheKPI, false)) {
                        // 发送消息给审核人员.
                        CommonHelper.MessegeToAdmin(this.TheCurrentLoginUser.DeptName + " 进度已修改, 请您审核；您可以点击下面链接进行审核:", KPISiteContext.Current.RequestURL + "ProgressDetail.aspx?kpiid=" + TheKPI.KPIID.ToString());                        
                        // 返回指标显示页面.
                        Response.Redirect("~/KPIList.aspx?groupid=" + this.TheKPI.GroupID.ToString());
                    }
                    else {
                        // By this point the progress text has already been saved, even though the
                        // state change was not.
                        ShowMessage("出错了,请稍后再试或联系管理员或技术人员.", true);
                    }
                }
                else {
                    ShowMessage("出错了,请稍后再试或联系管理员或技术人员." , true);
                }                
            }
        }
        #endregion
        #region Init And Load Events
        protected void Page_Init(object sender, EventArgs e) {
            // 需要登录才能操作.
            bool canEdit = false;
            // Everyone else, including administrators, is redirected.
            if (TheCurrentLoginUser != null && TheCurrentLoginUser.RoleName.Equals("unitadministrators")
                && TheKPI != null) {
                canEdit = this.TheKPI.CurrentState == "progress_of_modification_request_review_approved"
                    || this.TheKPI.CurrentState == "progress_of_modification_modified_review_pending"
                    || this.TheKPI.CurrentState == "progress_of_modification_modified_review_not_approved";
            }
          
            if (!canEdit) {
                // Sends the user back to the KPI's group list when the KPI is known, otherwise to
                // the unfiltered list.
                Response.Redirect(TheKPI != null ? "~/KPIList.aspx?groupid=" + TheKPI.GroupID.ToString() : "~/KPIList.aspx");
            }
        }

        protected void Page_Load(object sender, EventArgs e) {
            if (!IsPostBack) {
                // 显示季度名称.
                this.lSeason.Text = CommonHelper.GetSeason();
                
                // 绑定CKEditor编辑器.       
                CKFinder.FileBrowser fileBrowser = new CKFinder.FileBrowser();
                // CKFinder is rooted at /ckfinder/ and wired into the editor before BindData sets
                // the editor's text.
                fileBrowser.BasePath = "/ckfinder/";
                fileBrowser.DisableThumbnailSelection = true;
                fileBrowser.SetupCKEditor(this.CKEditorProgressContent);
                BindData();
            }
        }
        protected void Page_Unload(object sender, EventArgs e) {
            if (_KPIRepository != null) {
                _KPIRepository.Dispose();
            }
            if (_KPIProgressRepository != null) {
                _KPIProgressRepository.Dispose();
            }
            // The editor control is disposed along with both repositories at the end of each
            // request.
            if (CKEditorProgressContent != null) {
                CKEditorProgressContent.Dispose();
            }
        }
        #endregion

        public DataAccess.Models.KPI TheKPI {
            get {
                if (_TheKPI == null && TheKPIID > 0) {
                    if (_KPIRepository == null) {
                        _KPIRepository = new KPIRepository();
                    }
                    _TheKPI = _KPIRepository.GetTheKPI(TheKPIID);
                }
                return _TheKPI;
            }
        }
        public int TheKPIID {
            get {
                // The query value is read once and cached; a non-positive result is read again on
                // each access.
                if (_TheKPIID <= 0) {
                    _TheKPIID = CommonHelper.QueryStringInt("kpiid");
                }
                return _TheKPIID;
            }
        }
    }
}
