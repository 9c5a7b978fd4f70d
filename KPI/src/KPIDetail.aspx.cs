/*
 * Shows one KPI, read by the kpiid query value, next to its pending modification, and lets an
 * administrator approve or reject that modification. TheKPI loads lazily on first access and is
 * cached in _TheKPI for the rest of the request, creating the repository on demand. Page_Unload
 * disposes the repository if any path created it. Approve and reject both copy the KPI's current
 * state into PreState, set a new state, save through UpdateKPI, pass a message to AddLatestInfo
 * and return to the group's KPI list. When a save fails, the page stays and shows an error
 * instead.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DataAccess;
using DataAccess.Models;
using DataAccess.Repository;

namespace KPI
{
    public partial class KPIDetail : BasePage
    {
        /// <summary>
        /// Per-request cache of the loaded KPI. While it is null and kpiid is above zero, every
        /// access to TheKPI queries the repository again.
        /// </summary>
        private DataAccess.Models.KPI _TheKPI;
        /// <summary>
        /// The repository is created by whichever member needs it first and disposed in
        /// Page_Unload.
        /// </summary>
        private IKPIRepository _KPIRepository;

        public Int32 TheKPIID
        {
            get
            {
                return CommonHelper.QueryStringInt("kpiid");
            }
        }

        public DataAccess.Models.KPI TheKPI
        {
            get
            {
                if (_TheKPI == null && TheKPIID > 0)
                {
                    if (_KPIRepository == null)
                    {
                        _KPIRepository = new KPIRepository();
                    }
                    // The loaded object is the same instance that the approve and reject handlers
                    // modify and save.
                    _TheKPI = _KPIRepository.GetTheKPI(TheKPIID);
                }
                return _TheKPI;
            }
        }

        #region Event Method

        protected void Page_Init(object sender, EventArgs e)
        {

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack) 
            {
                // The original and updated fields are bound for every viewer. Only the review
                // buttons below depend on role and state.
                BindTheKPI();
                if (this.TheCurrentLoginUser != null && this.TheCurrentLoginUser.RoleName.Equals("administrators") && this.TheKPI != null)
                {
                    // The review buttons appear only when the KPI is waiting for review of a
                    // modification.
                    if (this.TheKPI.CurrentState == "kpi_of_modification_modified_review_pending")
                    {
                        this.btnAgree.Visible = true;
                        this.btnNotAgree.Visible = true;
                    }
                }
            }
        }

        protected void btnReturn_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/KPIList.aspx?groupid=" + this.TheKPI.GroupID.ToString());
        }

        protected void btnNotAgree_Click(object sender, EventArgs e)
        {
            if (this.TheKPI != null)
            {
                // PreState keeps the state being left, so after review the record holds both the
                // earlier state and the new one.
                this.TheKPI.PreState = this.TheKPI.CurrentState;
                this.TheKPI.CurrentState = "kpi_of_modification_modified_review_not_approved";
                if (_KPIRepository == null)
                {
                    _KPIRepository = new KPIRepository();
                }
                if (this._KPIRepository.UpdateKPI(this.TheKPI, true))
                {
                    // The message is added only after the update reports success, so a failed save
                    // adds no message and does not redirect.
                    this.AddLatestInfo("KPI管理平台消息：您有一条KPI指标修改的已审核,但没有通过。", this.TheKPI);
                    Response.Redirect("~/KPIList.aspx?groupid=" + this.TheKPI.GroupID.ToString());
                }
                else
                {
                    ShowMessage("出错了,请稍后再试或联系相关技术人员.", true);
                }
                
            }
        }

        protected void btnAgree_Click(object sender, EventArgs e)
        {
            if (this.TheKPI != null)
            {
                // The approve path mirrors the reject path and differs only in the new state and
                // the message text.
                this.TheKPI.PreState = this.TheKPI.CurrentState;
                this.TheKPI.CurrentState = "kpi_of_modification_modified_review_approved";
                if (_KPIRepository == null)
                {
                    _KPIRepository = new KPIRepository();
                }
                if (this._KPIRepository.UpdateKPI(this.TheKPI, true))
                {
                    this.AddLatestInfo("KPI管理平台消息：您有一条KPI指标修改的已审核通过。", this.TheKPI);
                    Response.Redirect("~/KPIList.aspx?groupid=" + this.TheKPI.GroupID.ToString());
                }
                else
                {
                    ShowMessage("出错了,请稍后再试或联系相关技术人员.", true);
                }
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            // Page_Unload runs after rendering on every request; disposal happens only when some
            // path actually created the repository.
            if (this._KPIRepository != null)
            {
                this._KPIRepository.Dispose();
            }
        }

        #endregion

        #region Internal Method

        private void BindTheKPI()
        {
            if (this.TheKPI != null)
            {
                // Each text field falls back to an empty string so null values render as blank,
                // and dates are shown as four-digit year, month and day joined by hyphens.
                this.lorgKPIActionPlan.Text = this.TheKPI.ActionPlans ?? string.Empty;
                this.lorgKPIContent.Text = this.TheKPI.KPIContent ?? string.Empty;
                this.lorgKPIFinishTime.Text = this.TheKPI.FinishTime.HasValue ? this.TheKPI.FinishTime.Value.ToString("yyyy-MM-dd") : string.Empty;
                this.lorgKPIResponsablePerson.Text = this.TheKPI.ResponsablePerson ?? string.Empty;
                this.lorgKPIResponseDept.Text = this.TheKPI.ResponseDepartment ?? string.Empty;
                this.lorgKPIResponsibleLeadership.Text = this.TheKPI.ResponsibleLeadership ?? string.Empty;
                this.lorgKPIRLTel.Text = this.TheKPI.RLTel ?? string.Empty;
                this.lorgKPIRPTel.Text = this.TheKPI.RPTel ?? string.Empty;
                this.lorgKPIStartTime.Text = this.TheKPI.StartTime.HasValue ? this.TheKPI.StartTime.Value.ToString("yyyy-MM-dd") : string.Empty;
                // The updated-value column is filled only when a modification record exists;
                // otherwise those literals keep their markup text.
                if (this.TheKPI.TheKPIForUpdate != null)
                {
                    this.lUpdatedKPIActionPlan.Text = this.TheKPI.TheKPIForUpdate.UpdatedActionPlan ?? string.Empty;
                    this.lUpdatedKPIContent.Text = this.TheKPI.TheKPIForUpdate.UpdatedKPIContent ?? string.Empty;
                    this.lUpdatedKPIFinishTime.Text = this.TheKPI.TheKPIForUpdate.UpdatedFinishTime.HasValue ? this.TheKPI.TheKPIForUpdate.UpdatedFinishTime.Value.ToString("yyyy-MM-dd") : string.Empty;
                    this.lUpdatedKPIResponsablePerson.Text = this.TheKPI.TheKPIForUpdate.UpdatedResponsablePerson ?? string.Empty;
                    this.lUpdatedKPIResponseDept.Text = this.TheKPI.TheKPIForUpdate.UpdatedResponseDepartment ?? string.Empty;
                    this.lUpdatedKPIResponsibleLeadership.Text = this.TheKPI.TheKPIForUpdate.UpdatedResponsibleLeadership ?? string.Empty;
                    this.lUpdatedKPIRLTel.Text = this.TheKPI.TheKPIForUpdate.UpdatedRLTel ?? string.Empty;
                    this.lUpdatedKPIRPTel.Text = this.TheKPI.TheKPIForUpdate.UpdatedRPTel ?? string.Empty;
                    this.lUpdatedKPIStartTime.Text = this.TheKPI.TheKPIForUpdate.UpdatedStartTime.HasValue ? this.TheKPI.TheKPIForUpdate.UpdatedStartTime.Value.ToString("yyyy-MM-dd") : string.Empty;
                }
            }
        }

        #endregion
    }
}
