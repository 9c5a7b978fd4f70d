/*
 * Year-end assessment page for one KPI, chosen by the kpiid query value. Page_Init admits only
 * administrators, and only when the KPI has ended progress reporting with a past finish time or is
 * already in year-end assessment; everyone else is redirected to the KPI list. On first load,
 * BindData shows the group, the content and four quarterly progress texts in shortened form with
 * expand buttons, and the rich-text editor is wired to the file browser. Submitting stores the
 * assessment, remark and state, moves the KPI to the end state, saves it and posts a notice to its
 * creator.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DataAccess.Models;
using DataAccess.Repository;

namespace KPI
{
    public partial class EndOfTheYearAppraisal : BasePage
    {
        /// <summary>
        /// Created lazily by the TheKPI getter and disposed in Page_Unload; btnSubmit relies on it
        /// having been created when TheKPI was loaded.
        /// </summary>
        private IKPIRepository _KPIRepository;

        private DataAccess.Models.KPI _TheKPI;
        /// <summary>
        /// 要呈现的KPI的ID，源自QueryString
        /// </summary>
        public int TheKPIID
        {
            get
            {
                return CommonHelper.QueryStringInt("kpiid");
            }
        }

        /// <summary>
        /// 要呈现的KPI对象
        /// </summary>
        public DataAccess.Models.KPI TheKPI
        {
            get
            {
                // The lookup runs at most once per request once it succeeds; with a missing or
                // non-positive kpiid the getter returns null and no repository is created.
                if (_TheKPI == null && TheKPIID > 0)
                {
                    if (_KPIRepository == null)
                    {
                        _KPIRepository = new KPIRepository();
                    }
                    _TheKPI = _KPIRepository.GetTheKPI(TheKPIID);
                }
                return _TheKPI;
            }
        }
        protected void Page_Init(object sender, EventArgs e)
        {
            bool canLoadPage = false;
            if (this.TheCurrentLoginUser != null
                && this.TheCurrentLoginUser.RoleName.Equals("administrators") && TheKPI != null)
            {
                // Example: a KPI in progress_report_end whose FinishTime was yesterday passes,
                // while the same state with no FinishTime or a future one fails;
                // year_end_assessment_in_progress passes regardless of finish time.
                if ((TheKPI.CurrentState == "progress_report_end"
              && TheKPI.FinishTime.HasValue
              && TheKPI.FinishTime < System.DateTime.Now)
               || TheKPI.CurrentState == "year_end_assessment_in_progress")
                {
                    canLoadPage = true;
                }
            }

            if (!canLoadPage)
            {
                // The list URL keeps the KPI's group when the KPI exists; an unknown kpiid falls
                // back to the unfiltered list.
                Response.Redirect(TheKPI != null ? "~/KPIList.aspx?groupid=" + TheKPI.GroupID : "~/KPIList.aspx");
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            //第一次绑定
            if (!Page.IsPostBack)
            {
                this.BindData();
                //HTML编辑器 CKEditor使用配置
                CKFinder.FileBrowser fileBrowser = new CKFinder.FileBrowser();
                // Absolute site path to the file browser; thumbnail selection is turned off before
                // SetupCKEditor attaches the browser to the editor.
                fileBrowser.BasePath = "/ckfinder/";//路径
                fileBrowser.DisableThumbnailSelection = true;//不能选择缩略图
                //设置编辑器
                fileBrowser.SetupCKEditor(this.CKEditorEndOfTheYearAssessment);

            }
        }



        protected void cusvEndOfTheYearAssessment_ServerValidate(object source, ServerValidateEventArgs args)
        {
            try
            {
                // Caps the submitted assessment at 1000 characters; if reading the length throws,
                // e.g. on a null value, the input counts as invalid.
                args.IsValid = args.Value.Length <= 1000;
            }
            catch
            {
                args.IsValid = false;
            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            //获取存储的kpi对象KPIProgress
            if (TheKPI != null && TheKPI.TheKPIProgress != null)
            {
                //年末评论
                TheKPI.TheKPIProgress.EndOfTheYearAssessment = CKEditorEndOfTheYearAssessment.Text.Trim();
                //指标备注
                TheKPI.TheKPIProgress.KPIProgressRemark = txtKPIProgressRemark.Text.Trim();
                //指标情况
                TheKPI.TheKPIProgress.KPIProgressState = rblKPIProgressState.SelectedValue;
                //走向下一个阶段
                TheKPI.PreState = TheKPI.CurrentState;
                // PreState records the stage being left, so the previous stage is still known
                // after the move to end.
                TheKPI.CurrentState = "end";

                //更新KPI对象  年底考核过程变化
                if (_KPIRepository.UpdateKPI(TheKPI, false))
                {
                    //把年终考核结果 发给一次考核目标主体
                    AddLatestInfo("KPI管理平台消息：您有一条KPI指标已年底考核,结果为" + rblKPIProgressState.SelectedItem.Text + "。", TheKPI);

                    // The redirect happens only after a successful save; AddLatestInfo catches
                    // errors from storing the notice, so a failed notice does not block it.
                    Response.Redirect("~/KPIList.aspx?groupid=" + TheKPI.GroupID);
                }
                else
                {
                    // On a failed save the user stays on the page with an error; the KPI object in
                    // memory has already been changed but not persisted.
                    ShowMessage("出错了,请稍后再试或联系管理员.", true);
                }
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Relies on TheKPI being present, which Page_Init already requires on every request,
            // postbacks included.
            Response.Redirect("~/KPIList.aspx?groupid=" + TheKPI.GroupID);
        }




        protected void Page_Unload(object sender, EventArgs e)
        {
            if (_KPIRepository != null)
            {
                _KPIRepository.Dispose();
            }
        }

        private void BindData()
        {
            if (TheKPI != null)
            {
                lGroup.Text = (TheKPI.TheGroup != null) ? TheKPI.TheGroup.GroupName : string.Empty;
                // Content over 11 characters shows only its first 10, e.g. 15 characters show 10;
                // the full text goes to a separate literal in the cell that the expand button
                // targets by client ID.
                lKPIContent.Text =
                    TheKPI.KPIContent.Length > 11 ? TheKPI.KPIContent.Substring(0, 10) : TheKPI.KPIContent;
                lKPIContent_Full.Text = TheKPI.KPIContent;
                //展示 考核内容  或 KPI
                btnExpand_KPIContent.OnClientClick = "return btnExpand_click(this, '#" + cell_kpicontent_progress.ClientID + "');";

                if (!string.IsNullOrWhiteSpace(TheKPI.TheKPIProgress.Quarter1Progress))
                {
                    // Each quarter follows the same pattern with a threshold of 10: longer text
                    // shows its first 9 characters, e.g. 12 show 9, and an empty quarter hides its
                    // expand button and clears its detail cell.
                    lQuarter1Progress.Text =
                        TheKPI.TheKPIProgress.Quarter1Progress.Length > 10 ? TheKPI.TheKPIProgress.Quarter1Progress.Substring(0, 9)
                        : TheKPI.TheKPIProgress.Quarter1Progress;
                    lQuarter1Progress_Full.Text = TheKPI.TheKPIProgress.Quarter1Progress;
                    btnExpand_Quarter1.OnClientClick = "return btnExpand_click(this, '#" + cell_quarter1progress.ClientID + "');";
                }
                else
                {
                    btnExpand_Quarter1.Visible = false;
                    cell_quarter1progress.InnerHtml = string.Empty;
                }

                if (!string.IsNullOrWhiteSpace(TheKPI.TheKPIProgress.Quarter2Progress))
                {
                    lQuarter2Progress.Text =
                        TheKPI.TheKPIProgress.Quarter2Progress.Length > 10 ? TheKPI.TheKPIProgress.Quarter2Progress.Substring(0, 9)
                        : TheKPI.TheKPIProgress.Quarter2Progress;
                    lQuarter2Progress_Full.Text = TheKPI.TheKPIProgress.Quarter2Progress;
                    btnExpand_Quarter2.OnClientClick = "return btnExpand_click(this, '#" + cell_quarter2progress.ClientID + "');";
                }
                else
                {
                    btnExpand_Quarter2.Visible = false;
                    cell_quarter2progress.InnerHtml = string.Empty;
                }

                if (!string.IsNullOrWhiteSpace(TheKPI.TheKPIProgress.Quarter3Progress))
                {
                    lQuarter3Progress.Text =
                        TheKPI.TheKPIProgress.Quarter3Progress.Length > 10 ? TheKPI.TheKPIProgress.Quarter3Progress.Substring(0, 9)
                        : TheKPI.TheKPIProgress.Quarter3Progress;
                    lQuarter3Progress_Full.Text = TheKPI.TheKPIProgress.Quarter3Progress;
                    btnExpand_Quarter3.OnClientClick = "return btnExpand_click(this, '#" + cell_quarter3progress.ClientID + "');";
                }
                else
                {
                    btnExpand_Quarter3.Visible = false;
                    cell_quarter3progress.InnerHtml = string.Empty;
                }

                if (!string.IsNullOrWhiteSpace(TheKPI.TheKPIProgress.Quarter4Progress))
                {
                    lQuarter4Progress.Text =
                        TheKPI.TheKPIProgress.Quarter4Progress.Length > 10 ? TheKPI.TheKPIProgress.Quarter4Progress.Substring(0, 9)
                        : TheKPI.TheKPIProgress.Quarter4Progress;
                    lQuarter4Progress_Full.Text = TheKPI.TheKPIProgress.Quarter4Progress;
                    btnExpand_Quarter4.OnClientClick = "return btnExpand_click(this, '#" + cell_quarter4progress.ClientID + "');";
                }
                else
                {
                    btnExpand_Quarter4.Visible = false;
                    cell_quarter4progress.InnerHtml = string.Empty;
                }
                
            }

        
        }

    }
}
