/*
 * Lets a unit administrator edit or delete one KPI chosen by the kpiid query value. The TheKPI
 * property loads the KPI once per request and caches it in _TheKPI, and one lazily created
 * repository serves the load, the save and the delete until Page_Unload disposes it. Page_Init
 * turns away users who may not edit before any handler runs, and Page_Load fills the form on the
 * first request. Saving either writes the form straight into the KPI or, while a modification is
 * under way, stores it as a separate KPIForUpdate record and moves the KPI to a pending review
 * state.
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
    public partial class KPIEdit : BasePage
    {
        /// <summary>
        /// Cache of the loaded KPI; it stays null when kpiid is missing or not positive, or when
        /// the repository returns null.
        /// </summary>
        private DataAccess.Models.KPI _TheKPI = null;
        /// <summary>
        /// Whichever member first needs it creates it, and Page_Unload disposes it once, so every
        /// call in one request shares the same instance.
        /// </summary>
        private IKPIRepository _KPIRepository = null;

        public int TheKPIID
        {
            get { return CommonHelper.QueryStringInt("kpiid"); }
        }

        public DataAccess.Models.KPI TheKPI
        {
            get
            {
                // Loads only once, so later reads return the cached object, and changes a handler
                // makes to it are what UpdateKPI later writes. A kpiid of 0 or less never queries
                // the repository.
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
            // Response.Redirect ends the request here, so a user without edit rights never reaches
            // Page_Load or any button handler, on the first load or on a postback.
            if (!this.CanEditTheKPI())
            {
                Response.Redirect("~/KPIList.aspx");
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.BindTheKPI();
            }
        }

        #region private methods

        protected void cusvKPIContent_ServerValidate(object source, ServerValidateEventArgs args)
        {
            try
            {
                // A null value makes Length throw, and the catch turns that into invalid. A
                // 500-character text passes and a 501-character text fails.
                args.IsValid = args.Value.Length <= 500;
            }
            catch
            {
                args.IsValid = false;
            }
        }

        protected void cusvActionPlan_ServerValidate(object source, ServerValidateEventArgs args)
        {
            try
            {
                // Same 500-character rule as the KPI content validator, applied to the action plan
                // box.
                args.IsValid = args.Value.Length <= 500;
            }
            catch
            {
                args.IsValid = false;
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (this.Page.IsValid)
            {
                // In these two modification states the edits must not touch the KPI directly; they
                // go into a KPIForUpdate record for review. Any other state saves the form into
                // the KPI itself.
                if (this.TheKPI.CurrentState == "kpi_of_modification_request_review_approved"
                    || this.TheKPI.CurrentState == "kpi_of_modification_modified_review_not_approved")
                {
                    if (this.AddKPIForUpdate())
                    {
                        Response.Redirect("~/KPIList.aspx?groupid=" + this.TheKPI.GroupID.ToString());
                    }
                    else
                    {
                        this.ShowMessage("出错了,请稍后再试或联系技术人员.", true);
                    }
                }
                else
                {
                    if (this.SaveTheKPI())
                    {
                        Response.Redirect("~/KPIList.aspx?groupid=" + this.TheKPI.GroupID.ToString());
                    }
                    else
                    {
                        this.ShowMessage("出错了,请稍后再试或联系技术人员.", true);
                    }
                }
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // Passing false asks for the ordinary delete; btnDeleteComplete_Click passes true for
            // the complete delete.
            if (this.DeleteKPI(false))
            {
                // GroupID comes from the KPI cached during Page_Init's permission check, so it can
                // still be read after the row has been deleted.
                Response.Redirect("~/KPIList.aspx?groupid=" + this.TheKPI.GroupID.ToString());
            }
            else
            {
                this.ShowMessage("删除时出错了,请稍后再试或联系技术人员.", true);
            }
        }

        protected void btnDeleteComplete_Click(object sender, EventArgs e)
        {
            if (this.DeleteKPI(true))
            {
                Response.Redirect("~/KPIList.aspx?groupid=" + this.TheKPI.GroupID.ToString());
            }
            else
            {
                this.ShowMessage("删除时出错了,请稍后再试或联系技术人员.", true);
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/KPIList.aspx?groupid=" + this.TheKPI.GroupID.ToString());
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            if (this._KPIRepository != null)
            {
                this._KPIRepository.Dispose();
            }
        }

        /// <summary>
        /// 删除KPI
        /// </summary>
        /// <param name="deleteComplete">是否进行彻底删除</param>
        /// <returns>成功是返回true,失败时返回false</returns>
        private bool DeleteKPI(bool deleteComplete)
        {
            // Without a positive kpiid no repository call is made and the method reports failure.
            bool deleted = false;
            if (this.TheKPIID > 0)
            {
                if (this._KPIRepository == null)
                {
                    this._KPIRepository = new KPIRepository();
                }

                deleted = this._KPIRepository.DeleteKPI(this.TheKPIID, deleteComplete);
            }

            return deleted;
        }

        /// <summary>
        /// 保存KPI
        /// </summary>
        private bool SaveTheKPI()
        {
            bool saved = false;

            if (this.TheKPI != null)
            {
                this.TheKPI.ActionPlans = this.txtActionPlan.Text.Trim();
                // The date boxes hold the yyyy-MM-dd text that BindTheKPI wrote. Text that
                // Convert.ToDateTime cannot parse throws a FormatException out of the save
                // handler.
                this.TheKPI.FinishTime = Convert.ToDateTime(this.txtKPIFinishTime.Text.Trim());
                // Page_Init only admits users whose DeptID equals the KPI's GroupID, so this
                // assignment leaves the group unchanged.
                this.TheKPI.GroupID = this.TheCurrentLoginUser.DeptID;
                this.TheKPI.KPIContent = this.txtKPIContent.Text.Trim();
                this.TheKPI.ResponsablePerson = this.txtKPIResponsablePerson.Text.Trim();
                this.TheKPI.ResponseDepartment = this.txtKPIResponseDept.Text.Trim();
                this.TheKPI.ResponsibleLeadership = this.txtKPIResponsibleLeadership.Text.Trim();
                this.TheKPI.RLTel = this.txtKPIRLTel.Text.Trim();
                this.TheKPI.RPTel = this.txtKPIRPTel.Text.Trim();
                this.TheKPI.StartTime = Convert.ToDateTime(this.txtKPIStartTime.Text.Trim());

                // Saving a KPI whose review was rejected resubmits it: the rejected state is kept
                // in PreState and the KPI goes back to review_pending. Other states are saved
                // without a state change.
                if (this.TheKPI.CurrentState == "review_not_approved")
                {
                    this.TheKPI.PreState = this.TheKPI.CurrentState;
                    this.TheKPI.CurrentState = "review_pending";
                }

                if (this._KPIRepository == null)
                {
                    this._KPIRepository = new KPIRepository();
                }

                // Writes back the whole KPI object with the form values just copied in; the second
                // argument is false.
                saved = this._KPIRepository.UpdateKPI(this.TheKPI, false);
            }

            return saved;
        }

        /// <summary>
        /// 新增KPIForUpdate记录
        /// </summary>
        private bool AddKPIForUpdate()
        {
            bool added = false;
            if (this.TheKPI != null)
            {
                // The proposed values are stored apart from the KPI and keyed by KPIID, so the KPI
                // keeps its current content until the request is reviewed.
                KPIForUpdate kpiForUpdate = new KPIForUpdate();
                kpiForUpdate.KPIID = this.TheKPIID;
                kpiForUpdate.UpdatedActionPlan = this.txtActionPlan.Text.Trim();
                kpiForUpdate.UpdatedFinishTime = Convert.ToDateTime(this.txtKPIFinishTime.Text.Trim());
                kpiForUpdate.UpdatedKPIContent = this.txtKPIContent.Text.Trim();
                kpiForUpdate.UpdatedResponsablePerson = this.txtKPIResponsablePerson.Text.Trim();
                kpiForUpdate.UpdatedResponseDepartment = this.txtKPIResponseDept.Text.Trim();
                kpiForUpdate.UpdatedResponsibleLeadership = this.txtKPIResponsibleLeadership.Text.Trim();
                kpiForUpdate.UpdatedRLTel = this.txtKPIRLTel.Text.Trim();
                kpiForUpdate.UpdatedRPTel = this.txtKPIRPTel.Text.Trim();
                kpiForUpdate.UpdatedStartTime = Convert.ToDateTime(this.txtKPIStartTime.Text.Trim());

                if (this._KPIRepository == null)
                {
                    this._KPIRepository = new KPIRepository();
                }

                // The KPI moves to kpi_of_modification_modified_review_pending only after the
                // KPIForUpdate record has been created. If creation fails, nothing else is written
                // and false is returned.
                if (this._KPIRepository.CreateKPIForUpdate(kpiForUpdate))
                {
                    this.TheKPI.PreState = this.TheKPI.CurrentState;
                    this.TheKPI.CurrentState = "kpi_of_modification_modified_review_pending";

                    added = this._KPIRepository.UpdateKPI(this.TheKPI, false);
                }
            }

            return added;
        }

        private void BindTheKPI()
        {
            if (this.TheKPI != null)
            {
                // Null text fields become empty strings, and dates are shown as yyyy-MM-dd, the
                // form that SaveTheKPI and AddKPIForUpdate later convert back with
                // Convert.ToDateTime.
                this.txtActionPlan.Text = this.TheKPI.ActionPlans ?? string.Empty;
                this.txtKPIContent.Text = this.TheKPI.KPIContent ?? string.Empty;
                this.txtKPIFinishTime.Text = this.TheKPI.FinishTime.HasValue ? this.TheKPI.FinishTime.Value.ToString("yyyy-MM-dd") : string.Empty;
                this.txtKPIResponsablePerson.Text = this.TheKPI.ResponsablePerson ?? string.Empty;
                this.txtKPIResponseDept.Text = this.TheKPI.ResponseDepartment ?? string.Empty;
                this.txtKPIResponsibleLeadership.Text = this.TheKPI.ResponsibleLeadership ?? string.Empty;
                this.txtKPIRLTel.Text = this.TheKPI.RLTel ?? string.Empty;
                this.txtKPIRPTel.Text = this.TheKPI.RPTel ?? string.Empty;
                this.txtKPIStartTime.Text = this.TheKPI.StartTime.HasValue ? this.TheKPI.StartTime.Value.ToString("yyyy-MM-dd") : string.Empty;
            }
        }

        /// <summary>
        /// 验证当前用户是否具有编辑当前KPI的权限
        /// </summary>
        private bool CanEditTheKPI()
        {
            bool canEdit = false;

            if (this.TheCurrentLoginUser != null)
            {
                // Only the exact role name unitadministrators qualifies, and only for KPIs whose
                // GroupID equals the user's DeptID. A missing user, a blank role or a missing KPI
                // each yield false.
                if (!string.IsNullOrWhiteSpace(this.TheCurrentLoginUser.RoleName) && this.TheCurrentLoginUser.RoleName.Equals("unitadministrators"))
                {
                    if (this.TheKPI != null && this.TheKPI.GroupID == this.TheCurrentLoginUser.DeptID)
                    {
                        canEdit = true;
                    }
                }
            }

            return canEdit;
        }
        #endregion
    }
}
