/*
 * Renders one group's KPIs for one year and builds, for each KPI, its state name, its quarterly
 * progress and the actions the current user may take. The host sets TheGroup and TheYear before
 * PreRender. Page_PreRender then filters the group's KPIs by that year and binds them to rptKPIs.
 * The protected methods each take one value or KPI item and return text or HTML for it.
 * ActionsHtml chooses actions from the user's role, the user's department and the KPI's
 * CurrentState code, using the state arrays below. The links open other pages, and the buttons
 * call a client-side kpiOperate function.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DataAccess.Models;

namespace KPI.Controls
{
    /// <summary>
    /// 一个群组(单位)某年的KPI指标列表, 按当前用户的角色和指标的状态给出可做的操作
    /// </summary>
    public partial class TheGroupKPIs : System.Web.UI.UserControl
    {
        /// <summary>
        /// Maps CurrentState codes to display names. A code that is not listed is shown
        /// HTML-encoded as it is (see StateText).
        /// </summary>
        private static readonly Dictionary<string, string> StateNames = new Dictionary<string, string>
        {
            { "review_pending", "待审核" },
            { "review_approved", "审核通过" },
            { "review_not_approved", "审核未通过" },
            { "kpi_of_modification_applying", "申请修改指标" },
            { "kpi_of_modification_request_review_approved", "修改申请已通过" },
            { "kpi_of_modification_request_review_not_approved", "修改申请未通过" },
            { "kpi_of_modification_modified", "指标已修改" },
            { "kpi_of_modification_modified_review_pending", "指标修改待审核" },
            { "kpi_of_modification_modified_review_approved", "指标修改审核通过" },
            { "kpi_of_modification_modified_review_not_approved", "指标修改审核未通过" },
            { "progress_of_reporting", "进度上报中" },
            { "progress_of_modification_applying", "申请修改进度" },
            { "progress_of_modification_request_review_approved", "进度修改申请已通过" },
            { "progress_of_modification_request_review_not_approved", "进度修改申请未通过" },
            { "progress_of_modification_modified_review_pending", "进度修改待审核" },
            { "progress_of_modification_modified_review_approved", "进度修改审核通过" },
            { "progress_of_modification_modified_review_not_approved", "进度修改审核未通过" },
            { "progress_report_end", "进度上报结束" },
            { "year_end_assessment_in_progress", "年底考核中" },
            { "end", "年底考核完成" }
        };

        // ProgressReport.aspx 接受的状态
        private static readonly string[] ReportStates = new string[]
        {
            "review_approved", "kpi_of_modification_request_review_not_approved", "kpi_of_modification_modified",
            "kpi_of_modification_modified_review_approved", "kpi_of_modification_modified_review_not_approved",
            "progress_of_reporting", "progress_of_modification_modified_review_approved",
            "progress_of_modification_modified_review_not_approved", "progress_of_modification_request_review_not_approved"
        };

        // ProgressEdit.aspx 接受的状态
        private static readonly string[] ProgressEditStates = new string[]
        {
            "progress_of_modification_request_review_approved", "progress_of_modification_modified_review_pending",
            "progress_of_modification_modified_review_not_approved"
        };

        // 审核通过后可以申请修改指标的状态
        private static readonly string[] KPIModificationRequestStates = new string[]
        {
            "review_approved", "kpi_of_modification_request_review_not_approved", "kpi_of_modification_modified_review_approved"
        };

        // 上报进度后可以申请修改进度的状态
        private static readonly string[] ProgressModificationRequestStates = new string[]
        {
            "progress_of_reporting", "progress_report_end", "progress_of_modification_modified_review_approved",
            "progress_of_modification_request_review_not_approved"
        };

        /// <summary>
        /// When this is null, the whole control hides itself at PreRender.
        /// </summary>
        public Group TheGroup { get; set; }

        /// <summary>
        /// Compared with each KPI's TheYear, so KPIs of other years are not listed.
        /// </summary>
        public int TheYear { get; set; }

        /// <summary>
        /// Read again from the session or cookie on each get, because KPISiteContext.Current is a
        /// new object every time.
        /// </summary>
        public LoginUserInfo TheCurrentLoginUser
        {
            get
            {
                return KPISiteContext.Current.CurrentUser;
            }
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (this.TheGroup != null)
            {
                this.lGroupName.Text = HttpUtility.HtmlEncode(this.TheGroup.GroupName);
                // A null ListKPIs is treated as empty, so phNoKPI shows instead of an exception
                // being thrown.
                List<DataAccess.Models.KPI> listKPIs = (this.TheGroup.ListKPIs ?? new List<DataAccess.Models.KPI>())
                    .Where(k => k.TheYear == this.TheYear).ToList();
                this.rptKPIs.DataSource = listKPIs;
                this.rptKPIs.DataBind();
                // The "no KPI" placeholder shows only when the chosen year has no KPI.
                this.phNoKPI.Visible = listKPIs.Count == 0;
            }
            else
            {
                this.Visible = false;
            }
        }

        protected string Text(string value)
        {
            // A null value gives an empty string.
            return HttpUtility.HtmlEncode(value ?? string.Empty);
        }

        protected string DateText(DateTime? value)
        {
            // The date is formatted as year-month-day with dashes, and null gives an empty string.
            return value.HasValue ? value.Value.ToString("yyyy-MM-dd") : string.Empty;
        }

        protected string StateText(string state)
        {
            string name;
            // The null check is needed because Dictionary.TryGetValue throws ArgumentNullException
            // for a null key.
            if (state != null && StateNames.TryGetValue(state, out name))
            {
                return name;
            }
            // An unknown code is shown encoded, so it cannot inject markup.
            return Text(state);
        }

        protected string ProgressText(object dataItem)
        {
            DataAccess.Models.KPI kpi = dataItem as DataAccess.Models.KPI;
            StringBuilder sb = new StringBuilder();
            if (kpi != null && kpi.TheKPIProgress != null)
            {
                // A quarter whose progress is blank or whitespace is skipped, and each other
                // quarter gets one div with its name.
                string[] seasons = new string[] { "一季度", "二季度", "三季度", "四季度" };
                string[] progresses = new string[] { kpi.TheKPIProgress.Quarter1Progress, kpi.TheKPIProgress.Quarter2Progress,
                    kpi.TheKPIProgress.Quarter3Progress, kpi.TheKPIProgress.Quarter4Progress };
                for (int i = 0; i < 4; i++)
                {
                    if (!string.IsNullOrWhiteSpace(progresses[i]))
                    {
                        // Progress is stored as HTML, so tags are stripped and the rest is
                        // encoded, and only plain text shows.
                        sb.Append("<div>").Append(seasons[i]).Append(": ")
                            .Append(Text(CommonHelper.HtmlStripTags(progresses[i]))).Append("</div>");
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 当前用户对该KPI可做的操作, 与目标页面自己的权限检查一致
        /// </summary>
        protected string ActionsHtml(object dataItem)
        {
            DataAccess.Models.KPI kpi = dataItem as DataAccess.Models.KPI;
            LoginUserInfo user = this.TheCurrentLoginUser;
            StringBuilder sb = new StringBuilder();
            // No KPI, no user or a blank role gives no actions at all.
            if (kpi == null || user == null || string.IsNullOrWhiteSpace(user.RoleName))
            {
                return string.Empty;
            }
            // A null state becomes empty, which matches no branch and no array.
            string state = kpi.CurrentState ?? string.Empty;
            string id = kpi.KPIID.ToString();

            // Unit administrators act only on KPIs whose GroupID equals their DeptID. The role
            // comparison is exact and case-sensitive, so any other role, or another group's unit
            // administrator, gets nothing unless the role is administrators.
            if (user.RoleName.Equals("unitadministrators") && user.DeptID == kpi.GroupID)
            {
                // Before approval, or after rejection, the KPI can still be edited or deleted.
                if (state == "review_pending" || state == "review_not_approved")
                {
                    AppendLink(sb, "~/KPIEdit.aspx?kpiid=" + id, "编辑");
                    AppendButton(sb, "DeleteKPI", id, null, "删除", "确定要删除该指标吗?");
                }
                // After a modification request is approved, or after a modified KPI is rejected,
                // the KPI can be edited again.
                if (state == "kpi_of_modification_request_review_approved" || state == "kpi_of_modification_modified_review_not_approved")
                {
                    AppendLink(sb, "~/KPIEdit.aspx?kpiid=" + id, "修改指标");
                }
                // Several blocks can match at once. For example, "review_approved" gives 申请修改指标
                // and, inside the time window, 上报进度 too.
                if (KPIModificationRequestStates.Contains(state))
                {
                    AppendButton(sb, "KPIModificationRequest", id, null, "申请修改指标", "确定要申请修改该指标吗?");
                }
                // The window includes both ends. A null FinishTime makes the comparison false, so
                // no report link is shown.
                if (ReportStates.Contains(state) && kpi.StartTime <= DateTime.Now && kpi.FinishTime >= DateTime.Now)
                {
                    AppendLink(sb, "~/ProgressReport.aspx?kpiid=" + id, "上报进度");
                }
                if (ProgressModificationRequestStates.Contains(state) && kpi.TheKPIProgress != null)
                {
                    AppendButton(sb, "KPIProgressModificationRequest", id, null, "申请修改进度", "确定要申请修改进度吗?");
                }
                if (ProgressEditStates.Contains(state))
                {
                    AppendLink(sb, "~/ProgressEdit.aspx?kpiid=" + id, "修改进度");
                }
            }
            else if (user.RoleName.Equals("administrators"))
            {
                // Administrators are not limited to any group; they review whatever state the KPI
                // is in.
                if (state == "review_pending")
                {
                    AppendButton(sb, "ReviewApproved", id, null, "审核通过", "确定审核通过吗?");
                    AppendButton(sb, "ReviewNotApproved", id, null, "审核不通过", "确定审核不通过吗?");
                }
                if (state == "kpi_of_modification_applying")
                {
                    // The "true" or "false" argument is written into the script as a JavaScript
                    // boolean.
                    AppendButton(sb, "KPIModificationRequestReview", id, "true", "同意修改", "确定同意修改该指标吗?");
                    AppendButton(sb, "KPIModificationRequestReview", id, "false", "不同意修改", "确定不同意修改该指标吗?");
                }
                if (state == "kpi_of_modification_modified_review_pending")
                {
                    AppendLink(sb, "~/KPIDetail.aspx?kpiid=" + id, "审核指标修改");
                }
                if (state == "progress_of_modification_applying")
                {
                    AppendButton(sb, "KPIProgressModificationRequestReview", id, "true", "同意修改进度", "确定同意修改进度吗?");
                    AppendButton(sb, "KPIProgressModificationRequestReview", id, "false", "不同意修改进度", "确定不同意修改进度吗?");
                }
                if (state == "progress_of_modification_modified_review_pending")
                {
                    AppendLink(sb, "~/ProgressDetail.aspx?kpiid=" + id, "审核进度修改");
                }
                // Year-end appraisal opens once reporting has ended and the finish time has
                // passed, or while the appraisal is already in progress.
                if ((state == "progress_report_end" && kpi.FinishTime.HasValue && kpi.FinishTime < DateTime.Now)
                    || state == "year_end_assessment_in_progress")
                {
                    AppendLink(sb, "~/EndOfTheYearAppraisal.aspx?kpiid=" + id, "年底考核");
                }
            }

            return sb.ToString();
        }

        private void AppendLink(StringBuilder sb, string url, string text)
        {
            // The "~/" path is resolved against the application and then attribute-encoded. The
            // link text is not encoded, and all callers pass fixed strings.
            sb.Append("<a class=\"button\" href=\"").Append(HttpUtility.HtmlAttributeEncode(this.ResolveUrl(url))).Append("\">")
                .Append(text).Append("</a> ");
        }

        private void AppendButton(StringBuilder sb, string method, string id, string approved, string text, string confirmText)
        {
            // For example, this writes onclick="return kpiOperate('DeleteKPI', 7, undefined,
            // '确定要删除该指标吗?');". The id is an integer, so it is not quoted, and a null approved
            // becomes undefined.
            sb.Append("<a class=\"button\" href=\"#\" onclick=\"return kpiOperate('").Append(method).Append("', ").Append(id)
                .Append(", ").Append(approved ?? "undefined").Append(", '").Append(confirmText).Append("');\">")
                .Append(text).Append("</a> ");
        }
    }
}
