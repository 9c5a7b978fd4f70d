/*
 * Lets a unit administrator enter a new KPI and store it with state review_pending. Page_Init
 * sends every other user to the KPI list before the page is built. Either save button runs page
 * validation, builds a KPI from the trimmed text boxes, and inserts it through a repository that
 * Page_Unload disposes. One button clears the form so another KPI can be added; the other notifies
 * administrators with a link to the group's KPI list and redirects there. If a date fails to
 * parse, a message is shown and nothing is saved.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DataAccess.Repository;
using DataAccess.Models;

namespace KPI
{
    public partial class CreateKPI : BasePage
    {
        /// <summary>
        /// Created only by SaveKPI, so it stays null, and is not disposed, on requests that never
        /// reach the insert.
        /// </summary>
        private IKPIRepository _KPIRepository;
        protected void Page_Init(object sender, EventArgs e)
        {
            if (!CanCreateKPI())
            {
                // Response.Redirect(string) ends the response, so the return is not reached when
                // it runs.
                this.Response.Redirect("~/KPIList.aspx");
                return;
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {

        }        
        /// <summary>
        /// Caps the content at 500 characters on the server. The catch turns any exception, such as
        /// one from a null Value, into a failed validation.
        /// </summary>
        protected void cusvKPIContent_ServerValidate(object source, ServerValidateEventArgs args)
        {
            try
            {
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
                args.IsValid = args.Value.Length <= 500;
            }
            catch
            {
                args.IsValid = false;
            }
        }
        protected void btnSaveAndContinue_Click(object sender, EventArgs e)
        {
            // Page.IsValid covers the required-field and length validators; when it is false, the
            // validators' messages show and nothing is saved.
            if (this.Page.IsValid)
            {
                if (SaveKPI())
                {
                    // Fields are cleared only after a successful save, so a failed attempt keeps
                    // the input for correction.
                    ClearInputValues();
                    this.ShowMessage("添加成功,请继续添加", false);
                }
                else
                {
                    // Also reached when GetTheKPI returned null after a date format error, or when
                    // the role check inside SaveKPI failed.
                    this.ShowMessage("KPI添加失败了,请稍后再试或联系相关技术人员.", true);
                }
            }
        }
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (this.Page.IsValid)
            {
                if (SaveKPI())
                {
                    string s = TheCurrentLoginUser.DeptName + "新加了一条KPI, 请您审核；您可以点击下面链接进行审核:";
                    // The notification goes out before the redirect, because Redirect ends the
                    // response. The link is built from the site's request URL plus the creator's
                    // group ID.
                    CommonHelper.MessegeToAdmin(s, KPISiteContext.Current.RequestURL + "KPIList.aspx?groupid=" + TheCurrentLoginUser.DeptID.ToString());
                    Response.Redirect("~/KPIList.aspx?groupid=" + TheCurrentLoginUser.DeptID.ToString());
                }
                else
                {
                    this.ShowMessage("KPI添加失败了,请稍后再试或联系相关技术人员.", true);
                }
            }
        }
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/KPIList.aspx");
        }
        protected void Page_Unload(object sender, EventArgs e)
        {
            if (_KPIRepository != null)
            {
                _KPIRepository.Dispose();
            }
        }
        private void ClearInputValues()
        {
            txtActionPlan.Text = string.Empty;
            txtKPIContent.Text = string.Empty;
            txtKPIFinishTime.Text = string.Empty;
            txtKPIResponsablePerson.Text = string.Empty;
            txtKPIResponseDept.Text = string.Empty;
            txtKPIResponsibleLeadership.Text = string.Empty;
            txtKPIRLTel.Text = string.Empty;
            txtKPIRPTel.Text = string.Empty;
            txtKPIStartTime.Text = string.Empty;
        }
        /// <summary>
        /// Checks the role again at save time. It returns false without touching the repository
        /// when the check fails or the form did not parse into a KPI.
        /// </summary>
        private bool SaveKPI()
        {
            bool saveSuccess = false;
            if (TheCurrentLoginUser != null && TheCurrentLoginUser.RoleName.Equals("unitadministrators"))
            {
                DataAccess.Models.KPI kpi = GetTheKPI();
                if (kpi != null)
                {
                    _KPIRepository = new KPIRepository();
                    saveSuccess = _KPIRepository.CreateKPI(kpi);
                }
            }
            return saveSuccess;
        }
        /// <summary>
        /// Returns null after showing the date format message when either date box fails
        /// Convert.ToDateTime, which includes an empty box; other exceptions propagate. Parsing
        /// follows the server's current culture. TheYear and KPIAddTime come from the server clock
        /// at save time, not from the entered dates.
        /// </summary>
        private DataAccess.Models.KPI GetTheKPI()
        {
            DataAccess.Models.KPI kpi = null;
            try
            {
                kpi = new DataAccess.Models.KPI()
                {
                    ActionPlans = txtActionPlan.Text.Trim(),
                    CurrentState = "review_pending",
                    FinishTime = Convert.ToDateTime(txtKPIFinishTime.Text.Trim()),
                    GroupID = TheCurrentLoginUser.DeptID,
                    KPIAddTime = DateTime.Now,
                    KPIContent = txtKPIContent.Text.Trim(),
                    ResponsablePerson = txtKPIResponsablePerson.Text.Trim(),
                    ResponseDepartment = txtKPIResponseDept.Text.Trim(),
                    ResponsibleLeadership = txtKPIResponsibleLeadership.Text.Trim(),
                    RLTel = txtKPIRLTel.Text.Trim(),
                    RPTel = txtKPIRPTel.Text.Trim(),
                    StartTime = Convert.ToDateTime(txtKPIStartTime.Text.Trim()),
                    TheYear = DateTime.Now.Year,
                    CreateUserName = TheCurrentLoginUser.UserName
                };
            }
            catch (FormatException)
            {
                ShowMessage("遇到错误,请检查日期格式是否正确", true);
            }
            return kpi;
        }
        /// <summary>
        /// Compares the role name exactly and case-sensitively; a null or blank role is denied.
        /// </summary>
        private bool CanCreateKPI()
        {
            bool canCreate = false;
            if (TheCurrentLoginUser != null)
            {
                if (!string.IsNullOrWhiteSpace(TheCurrentLoginUser.RoleName) && TheCurrentLoginUser.RoleName.Equals("unitadministrators"))
                {
                    canCreate = true;
                }
            }
            return canCreate;
        }
    }
}
