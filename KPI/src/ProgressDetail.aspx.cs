/*
 * Lets an administrator approve or reject a pending change to a KPI's progress. The TheKPI
 * property loads the KPI chosen by kpiid once and caches it. Page_Init lets in only
 * administrators, and only while the KPI is in progress_of_modification_modified_review_pending;
 * it then shows the two review buttons. Page_Load shows the current quarter's saved progress next
 * to the proposed one. Each review button writes through the progress repository first; only if
 * that succeeds does it set a new KPI state, post a latest-info message and return to the group's
 * KPI list.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DataAccess.Models;
using DataAccess.Repository.Interface;
using DataAccess.Repository;

namespace KPI
{
    public partial class ProgressDetail : BasePage
    {
        private IKPIRepository _KPIRepository = null;
        private IKPIProgressRepository _KPIProgressRepository = null;
        private DataAccess.Models.KPI _TheKPI = null;

        public int TheKPIID
        {
            get { return CommonHelper.QueryStringInt("kpiid"); }
        }

        public DataAccess.Models.KPI TheKPI
        {
            get
            {
                // Loads once per request, and this first access also creates _KPIRepository, which
                // the review handlers rely on for UpdateKPI.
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
            // Response.Redirect ends the request. Only an administrator viewing a KPI under
            // progress review gets the review buttons made visible and can reach their handlers.
            if (!this.CheckPermission())
            {
                Response.Redirect(this.TheKPI != null ? "~/KPIList.aspx?groupid=" + this.TheKPI.GroupID.ToString() : "~/KPIList.aspx");
            }
            else
            {
                this.btnAgree.Visible = true;
                this.btnNotAgree.Visible = true;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.BindData();
            }
        }

        protected void btnReturn_Click(object sender, EventArgs e)
        {
            // TheKPI is non-null here because Page_Init's permission check already required it.
            Response.Redirect("~/KPIList.aspx?groupid=" + this.TheKPI.GroupID.ToString());
        }

        protected void btnNotAgree_Click(object sender, EventArgs e)
        {
            if (this.TheKPI != null)
            {
                if (this._KPIProgressRepository == null)
                {
                    this._KPIProgressRepository = new KPIProgressRepository();
                }

                // Rejecting deletes the pending progress update stored for this KPI id; the KPI
                // state changes only if that delete succeeds.
                if (this._KPIProgressRepository.DeleteKPIProgressForUpdate(this.TheKPIID))
                {
                    this.TheKPI.PreState = this.TheKPI.CurrentState;
                    this.TheKPI.CurrentState = "progress_of_modification_modified_review_not_approved";
                    // _KPIRepository exists at this point because reading TheKPI created it.
                    if (this._KPIRepository.UpdateKPI(this.TheKPI, false))
                    {
                        //生成最新动态
                        this.AddLatestInfo("KPI管理平台消息：您有一条KPI指标进度修改的已审核,但没有通过。", this.TheKPI);
                        Response.Redirect("~/KPIList.aspx?groupid=" + this.TheKPI.GroupID.ToString());
                    }
                    else
                    {
                        this.ShowMessage("出错了,请稍后再试或联系相关技术人员.", true);
                    }
                }
                else
                {
                    this.ShowMessage("出错了,请稍后再试或联系相关技术人员.", true);
                }
            }
        }

        protected void btnAgree_Click(object sender, EventArgs e)
        {
            if (this.TheKPI != null)
            {
                if (this._KPIProgressRepository == null)
                {
                    this._KPIProgressRepository = new KPIProgressRepository();
                }

                // Approving saves the KPI's TheKPIProgress object with the second argument true;
                // the state changes only if that save succeeds.
                if (this._KPIProgressRepository.SaveKPIProgress(this.TheKPI.TheKPIProgress, true))
                {
                    this.TheKPI.PreState = this.TheKPI.CurrentState;
                    // PreState keeps the review-pending state, so the previous step stays on
                    // record.
                    this.TheKPI.CurrentState = "progress_of_modification_modified_review_approved";
                    if (this._KPIRepository.UpdateKPI(this.TheKPI, false))
                    {
                        //生成最新动态
                        this.AddLatestInfo("KPI管理平台消息：您有一条KPI指标进度修改的已审核通过。", this.TheKPI);
                        Response.Redirect("~/KPIList.aspx?groupid=" + this.TheKPI.GroupID.ToString());
                    }
                    else
                    {
                        this.ShowMessage("出错了,请稍后再试或联系相关技术人员.", true);
                    }
                }
                else
                {
                    this.ShowMessage("出错了,请稍后再试或联系相关技术人员.", true);
                }
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            if (this._KPIRepository != null)
            {
                this._KPIRepository.Dispose();
            }

            if (this._KPIProgressRepository != null)
            {
                this._KPIProgressRepository.Dispose();
            }
        }

        #region private methods
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            if (this.TheKPI != null)
            {
                this.lKPIContent.Text = this.TheKPI.KPIContent;

                // The season label decides which quarter field is shown; a label that matches none
                // of the four leaves the literal unchanged.
                string season = CommonHelper.GetSeason();
                if (this.TheKPI.TheKPIProgress != null)
                {
                    if (season == "一季度")
                    {
                        this.lProgress.Text = this.TheKPI.TheKPIProgress.Quarter1Progress ?? string.Empty;
                    }
                    else if (season == "二季度")
                    {
                        this.lProgress.Text = this.TheKPI.TheKPIProgress.Quarter2Progress ?? string.Empty;
                    }
                    else if (season == "三季度")
                    {
                        this.lProgress.Text = this.TheKPI.TheKPIProgress.Quarter3Progress ?? string.Empty;
                    }
                    else if (season == "四季度")
                    {
                        this.lProgress.Text = this.TheKPI.TheKPIProgress.Quarter4Progress ?? string.Empty;
                    }
                }

                // The proposed values come from TheKPIProgressForUpdate and use the same quarter
                // as the current progress above, so both literals show the same period.
                if (this.TheKPI.TheKPIProgressForUpdate != null)
                {
                    if (season == "一季度")
                    {
                        this.lProgressUpdated.Text = this.TheKPI.TheKPIProgressForUpdate.UpdatedQuarter1Progress ?? string.Empty;
                    }
                    else if (season == "二季度")
                    {
                        this.lProgressUpdated.Text = this.TheKPI.TheKPIProgressForUpdate.UpdatedQuarter2Progress ?? string.Empty;
                    }
                    else if (season == "三季度")
                    {
                        this.lProgressUpdated.Text = this.TheKPI.TheKPIProgressForUpdate.UpdatedQuarter3Progress ?? string.Empty;
                    }
                    else if (season == "四季度")
                    {
                        this.lProgressUpdated.Text = this.TheKPI.TheKPIProgressForUpdate.UpdatedQuarter4Progress ?? string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// 验证用户是否具有足够的权限
        /// </summary>
        /// <returns>具有足够权限时返回true，否则返回false</returns>
        private bool CheckPermission()
        {
            bool has = false;

            if (this.TheKPI != null && this.TheCurrentLoginUser != null)
            {
                // The role must equal administrators exactly, and even then access is limited to
                // the single review-pending progress state.
                if (this.TheCurrentLoginUser.RoleName.Equals("administrators"))
                {
                    if (this.TheKPI.CurrentState == "progress_of_modification_modified_review_pending")
                    {
                        has = true;
                    }
                }
            }

            return has;
        }
        
        #endregion
    }
}
