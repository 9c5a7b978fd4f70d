/*
 * Runs the KPI life cycle of group 6 through its pages: creation and editing by the unit
 * administrator, administrator review of edits, quarterly progress reports and their modification
 * requests, and the year-end appraisal. Rows are put straight into KPI, KPIProgress, KPIForUpdate
 * and KPIProgressForUpdate by NewKPI, NewProgress, ModifiedKPI and ModifiedProgress, pages are
 * posted back with forms built by KPIForm and Progress, and the outcome is read back as
 * tab-separated SQL results. Quarter columns follow today's date through Q and OQ, so the same
 * tests hold in any quarter. Refusals are checked by the URL the client ends on and by rows left
 * unchanged.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace KPI.Tests
{
    /// <summary>
    /// Belongs to the same "site" collection, so it shares the fixture and does not run in parallel
    /// with the other classes of that collection.
    /// </summary>
    [Collection("site")]
    public class KPIWorkflowTests
    {
        /// <summary>
        /// Master-page prefix that every posted control name needs.
        /// </summary>
        private const string P = "ctl00$MainContent$";
        /// <summary>
        /// SQL for one second before next January 1, the last moment of this year; NewKPI splices
        /// it in as the default finish.
        /// </summary>
        private const string YearEnd = "MAKEDATE(YEAR(NOW())+1,1) - INTERVAL 1 SECOND";
        /// <summary>
        /// Current quarter from the month: May gives (5 - 1) / 3 + 1 = 2, December gives (12 - 1) /
        /// 3 + 1 = 4.
        /// </summary>
        private static readonly int Q = (DateTime.Now.Month - 1) / 3 + 1;
        /// <summary>
        /// A quarter other than Q: the previous one, or 2 when Q is 1 since there is no quarter 0.
        /// Q 3 gives 2, Q 1 gives 2; it never equals Q, so two distinct columns are written.
        /// </summary>
        private static readonly int OQ = Q == 1 ? 2 : Q - 1;
        /// <summary>
        /// The current quarter's label, indexed by Q - 1, which the report page must show.
        /// </summary>
        private static readonly string Season = new[] { "一季度", "二季度", "三季度", "四季度" }[Q - 1];
        private readonly SiteFixture _Site;

        public KPIWorkflowTests(SiteFixture site)
        {
            _Site = site;
        }

        private string Sql(string sql, object values = null)
        {
            return _Site.Sql(sql, values);
        }

        /// <summary>
        /// Signs in as the administrator used by every review and appraisal test here.
        /// </summary>
        private KpiClient Admin()
        {
            return SignInTests.SignIn(_Site, "admin", "admin123");
        }

        /// <summary>
        /// Inserts a group 6 KPI created by unit6 with every responsible-person field filled, RPTel
        /// "1", and returns its ID. The finish is raw SQL spliced into the statement rather than a
        /// parameter, so callers can pass an expression such as NOW() - INTERVAL 1 DAY for a KPI
        /// that has already finished.
        /// </summary>
        private int NewKPI(string content, string state, string finish = YearEnd)
        {
            return int.Parse(Sql("INSERT INTO KPI (GroupID, KPIContent, ActionPlans, StartTime, FinishTime, ResponseDepartment, ResponsablePerson, RPTel, "
                + "ResponsibleLeadership, RLTel, CurrentState, KPIAddTime, TheYear, CreateUserName) VALUES (6, @content, '计划', MAKEDATE(YEAR(NOW()),1), "
                + finish + ", '部门', '责任人', '1', '领导', '2', @state, NOW(), YEAR(NOW()), 'unit6'); SELECT LAST_INSERT_ID();", new { content, state }));
        }

        /// <summary>
        /// Adds a progress row with text in the current and one other quarter; with Q 3 the columns
        /// are Quarter3Progress and Quarter2Progress.
        /// </summary>
        private void NewProgress(int id, string current, string other)
        {
            Sql("INSERT INTO KPIProgress (KPIID, Quarter" + Q + "Progress, Quarter" + OQ + "Progress, KPIProgressState) VALUES (@id, @current, @other, 'processing')", new { id, current, other });
        }

        /// <summary>
        /// A complete, valid create or edit form for this year; RPTel 12345 differs from NewKPI's
        /// "1", so reading it back proves the form values were stored. Tests blank or change single
        /// entries of it.
        /// </summary>
        private static Dictionary<string, string> KPIForm(string content)
        {
            return new Dictionary<string, string>
            {
                { P + "txtKPIContent", content }, { P + "txtActionPlan", "行动计划" }, { P + "txtKPIStartTime", DateTime.Now.Year + "-01-01" },
                { P + "txtKPIFinishTime", DateTime.Now.Year + "-12-31" }, { P + "txtKPIResponseDept", "责任部门" }, { P + "txtKPIResponsablePerson", "责任人" },
                { P + "txtKPIRPTel", "12345" }, { P + "txtKPIResponsibleLeadership", "领导" }, { P + "txtKPIRLTel", "67890" }
            };
        }

        private static Dictionary<string, string> Progress(string text)
        {
            return new Dictionary<string, string> { { P + "CKEditorProgressContent", text } };
        }

        [Fact]
        public void UnitAdminCreatesAKPIAndTheAdministratorsAreMailed()
        {
            // Mails from unit6 about a new KPI, matched per receiver whose name starts with
            // "admin".
            string toAdmins = "MailReciever r JOIN MailMessage m ON m.MailID=r.MailID WHERE m.MailFrom='unit6' AND m.MailSubject LIKE '%新加了一条KPI%' AND r.Reciever LIKE 'admin%'";
            int mails = _Site.Count(toAdmins);
            using (KpiClient unit = SignInTests.Portal(_Site, "unit6"))
            {
                unit.Get("CreateKPI.aspx");
                unit.PostBack(KPIForm("工作流新建甲"), P + "btnSave");
                // Saving sends the unit administrator to the list of its own group.
                Assert.EndsWith("KPIList.aspx?groupid=6", unit.Url);
            }
            // The posted finish date Dec 31 is stored at midnight; the new KPI waits for review in
            // this year, created by unit6.
            Assert.Equal("6\treview_pending\t" + DateTime.Now.Year + "\tunit6\t" + DateTime.Now.Year + "-12-31 00:00:00\t12345",
                Sql("SELECT GroupID, CurrentState, TheYear, CreateUserName, FinishTime, RPTel FROM KPI WHERE KPIContent='工作流新建甲'"));
            // Two more receiver rows are expected, one for each matching administrator.
            Assert.Equal(mails + 2, _Site.Count(toAdmins));
        }

        [Fact] // Save and continue; empty, too long or misdated input and non-unit users refused
        public void CreateKPISavesAndContinuesAndRefusesBadInput()
        {
            using (KpiClient unit = SignInTests.Portal(_Site, "unit6"))
            {
                unit.Get("CreateKPI.aspx");
                // Save and continue stays on the form with a success message and the content box
                // cleared.
                unit.PostBack(KPIForm("工作流新建乙"), P + "btnSaveAndContinue");
                Assert.Contains("showMessage('添加成功,请继续添加')", unit.Html);
                Assert.DoesNotContain("工作流新建乙", unit.Html);
                // Three bad posts follow: an empty action plan, a content 500 characters longer,
                // and a start time that is not a date; only the last one's message is checked
                // here, and none of them may be stored.
                Dictionary<string, string> empty = KPIForm("工作流新建丙");
                empty[P + "txtActionPlan"] = "";
                unit.PostBack(empty, P + "btnSave");
                unit.PostBack(KPIForm("工作流新建丁" + new string('长', 500)), P + "btnSave");
                Dictionary<string, string> misdated = KPIForm("工作流新建戊");
                misdated[P + "txtKPIStartTime"] = "不是日期";
                unit.PostBack(misdated, P + "btnSave");
                Assert.Contains("showError('遇到错误,请检查日期格式是否正确')", unit.Html);
                Assert.Contains("CreateKPI.aspx", unit.Url);
            }
            Assert.Equal(1, _Site.Count("KPI WHERE KPIContent='工作流新建乙' AND GroupID=6"));
            Assert.Equal(0, _Site.Count("KPI WHERE KPIContent LIKE '工作流新建丙%' OR KPIContent LIKE '工作流新建丁%' OR KPIContent LIKE '工作流新建戊%'"));
            // An administrator is sent away from the create page to the list.
            using (KpiClient admin = Admin())
            {
                admin.Get("CreateKPI.aspx");
                Assert.Contains("KPIList.aspx", admin.Url);
            }
        }

        [Fact]
        public void UnitAdminEditsARefusedKPIAndItGoesBackToReview()
        {
            // A refused KPI can be edited by its unit administrator.
            int id = NewKPI("工作流编辑原甲", "review_not_approved");
            using (KpiClient unit = SignInTests.Portal(_Site, "unit6"))
            {
                unit.Get("KPIEdit.aspx?kpiid=" + id);
                Assert.Contains("工作流编辑原甲", unit.Html);
                unit.PostBack(KPIForm("工作流编辑新甲"), P + "btnSave");
                Assert.EndsWith("KPIList.aspx?groupid=6", unit.Url);
            }
            // Saving puts it back to review_pending and keeps the refusal in PreState.
            Assert.Equal("工作流编辑新甲\treview_pending\treview_not_approved\t12345",
                Sql("SELECT KPIContent, CurrentState, PreState, RPTel FROM KPI WHERE KPIID=@id", new { id }));
        }

        [Fact] // Pending edit after a granted request, empty field refused, delete, delete completely, other group refused
        public void KPIEditKeepsAPendingEditDeletesAndRefusesOtherGroups()
        {
            // A KPI whose modification request was granted, one to mark deleted and one to remove,
            // the last with a progress row.
            int granted = NewKPI("工作流编辑原乙", "kpi_of_modification_request_review_approved");
            int deleted = NewKPI("工作流删除甲", "review_pending"), removed = NewKPI("工作流删除乙", "review_pending");
            NewProgress(removed, "进度", "进度");
            using (KpiClient other = SignInTests.Portal(_Site, "unit5"))
            {
                // A unit administrator of group 5 is sent away from group 6's edit page.
                other.Get("KPIEdit.aspx?kpiid=" + granted);
                Assert.DoesNotContain("KPIEdit.aspx", other.Url);
            }
            using (KpiClient unit = SignInTests.Portal(_Site, "unit6"))
            {
                unit.Get("KPIEdit.aspx?kpiid=" + granted);
                // Empty content keeps the user on the edit page.
                unit.PostBack(KPIForm(""), P + "btnSave");
                Assert.Contains("KPIEdit.aspx", unit.Url);
                unit.PostBack(KPIForm("工作流编辑新乙"), P + "btnSave");
                unit.Get("KPIEdit.aspx?kpiid=" + deleted);
                unit.PostBack(null, P + "btnDelete");
                unit.Get("KPIEdit.aspx?kpiid=" + removed);
                unit.PostBack(null, P + "btnDeleteComplete");
                Assert.EndsWith("KPIList.aspx?groupid=6", unit.Url);
            }
            // After a granted request the edit leaves the KPI row's content as it was, sets a
            // pending modified state, and keeps the granted state in PreState; the new values wait
            // in KPIForUpdate.
            Assert.Equal("工作流编辑原乙\tkpi_of_modification_modified_review_pending\tkpi_of_modification_request_review_approved",
                Sql("SELECT KPIContent, CurrentState, PreState FROM KPI WHERE KPIID=@granted", new { granted }));
            Assert.Equal("工作流编辑新乙\t12345", Sql("SELECT UpdatedKPIContent, UpdatedRPTel FROM KPIForUpdate WHERE KPIID=@granted", new { granted }));
            // Delete only sets IsDeleted, while delete completely removes the KPI and its
            // progress; the sum of both counts is 0 only when both rows are gone.
            Assert.Equal("1", Sql("SELECT IsDeleted FROM KPI WHERE KPIID=@deleted", new { deleted }));
            Assert.Equal(0, _Site.Count("KPI WHERE KPIID=@removed", new { removed }) + _Site.Count("KPIProgress WHERE KPIID=@removed", new { removed }));
        }

        /// <summary>
        /// Makes a KPI whose edit awaits review, with the current content name + "原" and the
        /// pending content name + "新" and RPTel 99999, so an agreement or refusal shows which
        /// values ended up in the KPI row.
        /// </summary>
        private int ModifiedKPI(string name)
        {
            int id = NewKPI(name + "原", "kpi_of_modification_modified_review_pending");
            Sql("INSERT INTO KPIForUpdate (KPIID, UpdatedKPIContent, UpdatedStartTime, UpdatedFinishTime, UpdatedRPTel) VALUES (@id, CONCAT(@name, '新'), "
                + "MAKEDATE(YEAR(NOW()),1), " + YearEnd + ", '99999')", new { id, name });
            return id;
        }

        [Fact]
        public void AdministratorAgreesToAModifiedKPI()
        {
            int id = ModifiedKPI("工作流对比甲");
            int notices = _Site.Count("LatestInfo WHERE UserName='unit6' AND Title LIKE '%KPI指标修改的已审核通过%'");
            using (KpiClient admin = Admin())
            {
                // The detail page shows the current and the pending version side by side.
                admin.Get("KPIDetail.aspx?kpiid=" + id);
                Assert.Contains("工作流对比甲原", admin.Html);
                Assert.Contains("工作流对比甲新", admin.Html);
                admin.PostBack(null, P + "btnAgree");
                Assert.EndsWith("KPIList.aspx?groupid=6", admin.Url);
            }
            // Agreeing copies the pending content and telephone into the KPI, clears its
            // KPIForUpdate row and notifies unit6 once.
            Assert.Equal("工作流对比甲新\t99999\tkpi_of_modification_modified_review_approved",
                Sql("SELECT KPIContent, RPTel, CurrentState FROM KPI WHERE KPIID=@id", new { id }));
            Assert.Equal(0, _Site.Count("KPIForUpdate WHERE KPIID=@id", new { id }));
            Assert.Equal(notices + 1, _Site.Count("LatestInfo WHERE UserName='unit6' AND Title LIKE '%KPI指标修改的已审核通过%'"));
        }

        [Fact] // Not agreed drops the pending edit; no review buttons for a unit admin
        public void AdministratorRefusesAModifiedKPIAndUnitAdminsCannotReview()
        {
            int id = ModifiedKPI("工作流对比乙");
            using (KpiClient unit = SignInTests.Portal(_Site, "unit6"))
            {
                unit.Get("KPIDetail.aspx?kpiid=" + id);
                // The unit administrator sees the detail page without the agree button.
                Assert.DoesNotContain(P + "btnAgree", unit.Html);
            }
            using (KpiClient admin = Admin())
            {
                admin.Get("KPIDetail.aspx?kpiid=" + id);
                admin.PostBack(null, P + "btnNotAgree");
            }
            // Refusing keeps the original content and NewKPI's RPTel "1" and drops the pending
            // edit.
            Assert.Equal("工作流对比乙原\t1\tkpi_of_modification_modified_review_not_approved", Sql("SELECT KPIContent, RPTel, CurrentState FROM KPI WHERE KPIID=@id", new { id }));
            Assert.Equal(0, _Site.Count("KPIForUpdate WHERE KPIID=@id", new { id }));
        }

        [Fact]
        public void UnitAdminReportsThisQuartersProgress()
        {
            // An approved KPI with no progress row yet.
            int id = NewKPI("工作流上报甲", "review_approved");
            using (KpiClient unit = SignInTests.Portal(_Site, "unit6"))
            {
                unit.Get("ProgressReport.aspx?kpiid=" + id);
                Assert.Contains(Season + "完成进度", unit.Html);
                unit.PostBack(Progress("工作流本季进度甲"), P + "btnSubmit");
                Assert.EndsWith("KPIList.aspx?groupid=6", unit.Url);
            }
            Assert.Equal("工作流本季进度甲\tprocessing", Sql("SELECT Quarter" + Q + "Progress, KPIProgressState FROM KPIProgress WHERE KPIID=@id", new { id }));
            // A report in quarter 4 ends reporting (progress_report_end); in any other quarter the
            // KPI stays in progress_of_reporting. The approved state moves into PreState either
            // way.
            Assert.Equal((Q == 4 ? "progress_report_end" : "progress_of_reporting") + "\treview_approved", Sql("SELECT CurrentState, PreState FROM KPI WHERE KPIID=@id", new { id }));
        }

        [Fact] // Empty refused, other quarters kept, read-only once reported, other states and finished KPIs refused
        public void ProgressReportKeepsOtherQuartersAndRefusesWhatItMustNotTake()
        {
            int id = NewKPI("工作流上报乙", "progress_of_reporting");
            // Only the other quarter has text, so the current quarter can still be reported.
            Sql("INSERT INTO KPIProgress (KPIID, Quarter" + OQ + "Progress, KPIProgressState) VALUES (@id, '工作流上季进度乙', 'processing')", new { id });
            int reported = NewKPI("工作流上报戊", "progress_of_reporting");
            NewProgress(reported, "工作流已报进度戊", "进度");
            int pending = NewKPI("工作流上报丙", "review_pending"), finished = NewKPI("工作流上报丁", "review_approved", "NOW() - INTERVAL 1 DAY");
            using (KpiClient unit = SignInTests.Portal(_Site, "unit6"))
            {
                unit.Get("ProgressReport.aspx?kpiid=" + id);
                unit.PostBack(Progress(""), P + "btnSubmit");
                Assert.Contains("ProgressReport.aspx", unit.Url);
                // IFNULL turns a NULL column into the text "NULL", proving the empty submission
                // wrote nothing.
                Assert.Equal("NULL", Sql("SELECT IFNULL(Quarter" + Q + "Progress, 'NULL') FROM KPIProgress WHERE KPIID=@id", new { id }));
                unit.PostBack(Progress("工作流本季进度乙"), P + "btnSubmit");
                // A KPI whose current quarter is already reported is shown read-only, without the
                // submit button.
                unit.Get("ProgressReport.aspx?kpiid=" + reported);
                Assert.Contains("工作流已报进度戊", unit.Html);
                Assert.DoesNotContain(P + "btnSubmit", unit.Html);
                // A KPI still under review and one that finished yesterday are both sent back to
                // the list.
                foreach (int refused in new[] { pending, finished })
                {
                    unit.Get("ProgressReport.aspx?kpiid=" + refused);
                    Assert.EndsWith("KPIList.aspx?groupid=6", unit.Url);
                }
            }
            // The new report fills the current quarter and leaves the earlier quarter's text as it
            // was.
            Assert.Equal("工作流本季进度乙\t工作流上季进度乙", Sql("SELECT Quarter" + Q + "Progress, Quarter" + OQ + "Progress FROM KPIProgress WHERE KPIID=@id", new { id }));
        }

        [Fact]
        public void UnitAdminEditsReportedProgressForReview()
        {
            // A KPI whose progress modification request was granted.
            int id = NewKPI("工作流改进度甲", "progress_of_modification_request_review_approved");
            NewProgress(id, "工作流原进度甲", "工作流上季进度甲");
            using (KpiClient unit = SignInTests.Portal(_Site, "unit6"))
            {
                unit.Get("ProgressEdit.aspx?kpiid=" + id);
                Assert.Contains("工作流原进度甲", unit.Html);
                unit.PostBack(Progress("工作流新进度甲"), P + "btnSubmit");
                Assert.EndsWith("KPIList.aspx?groupid=6", unit.Url);
            }
            // The edit leaves the reported text in KPIProgress and waits in KPIProgressForUpdate,
            // with the KPI set to pending review.
            Assert.Equal("工作流原进度甲", Sql("SELECT Quarter" + Q + "Progress FROM KPIProgress WHERE KPIID=@id", new { id }));
            Assert.Equal("工作流新进度甲", Sql("SELECT UpdatedQuarter" + Q + "Progress FROM KPIProgressForUpdate WHERE KPIID=@id", new { id }));
            Assert.Equal("progress_of_modification_modified_review_pending", Sql("SELECT CurrentState FROM KPI WHERE KPIID=@id", new { id }));
            // Two mail receiver rows link to this KPI's progress detail page; the KPIID makes the
            // match unique to this test.
            Assert.Equal(2, _Site.Count("MailReciever r JOIN MailMessage m ON m.MailID=r.MailID WHERE m.MailFrom='unit6' AND m.MailContent LIKE CONCAT('%ProgressDetail.aspx?kpiid=', @id, '\"%')", new { id }));
        }

        [Fact] // Refused without a granted request, for an empty text and to a visitor posting the unit admin's form
        public void ProgressEditRefusesOtherStatesAndEmptyText()
        {
            // One KPI only reporting, with no granted request, and one with a granted request.
            int reporting = NewKPI("工作流改进度乙", "progress_of_reporting"), granted = NewKPI("工作流改进度丙", "progress_of_modification_request_review_approved");
            NewProgress(reporting, "进度", "进度");
            NewProgress(granted, "进度", "进度");
            using (KpiClient unit = SignInTests.Portal(_Site, "unit6"))
            {
                unit.Get("ProgressEdit.aspx?kpiid=" + reporting);
                // Without a granted request the edit page sends the unit administrator back to the
                // list.
                Assert.EndsWith("KPIList.aspx?groupid=6", unit.Url);
                unit.Get("ProgressEdit.aspx?kpiid=" + granted);
                unit.PostBack(Progress(""), P + "btnSubmit");
                Assert.Contains("ProgressEdit.aspx", unit.Url);
                using (KpiClient visitor = SignInTests.Portal(_Site, "visitor6"))
                {
                    // A visitor posting the unit administrator's loaded form is refused.
                    visitor.TakePage(unit);
                    visitor.PostBack(Progress("访客进度"), P + "btnSubmit");
                    Assert.EndsWith("/NoPermission.aspx", visitor.Url);
                }
            }
            // Neither the empty text nor the visitor's post stored an edit or changed the state.
            Assert.Equal(0, _Site.Count("KPIProgressForUpdate WHERE KPIID=@granted", new { granted }));
            Assert.Equal("progress_of_modification_request_review_approved", Sql("SELECT CurrentState FROM KPI WHERE KPIID=@granted", new { granted }));
        }

        /// <summary>
        /// Makes a KPI whose progress edit awaits review: current quarter name + "原", other quarter
        /// name + "上季", and a pending current-quarter text name + "新".
        /// </summary>
        private int ModifiedProgress(string name)
        {
            int id = NewKPI(name, "progress_of_modification_modified_review_pending");
            NewProgress(id, name + "原", name + "上季");
            Sql("INSERT INTO KPIProgressForUpdate (KPIID, UpdatedQuarter" + Q + "Progress, UpdateKPIProgressTime) VALUES (@id, CONCAT(@name, '新'), NOW())", new { id, name });
            return id;
        }

        [Fact]
        public void AdministratorAgreesToModifiedProgress()
        {
            int id = ModifiedProgress("工作流审进度甲");
            int notices = _Site.Count("LatestInfo WHERE UserName='unit6' AND Title LIKE '%进度修改的已审核通过%'");
            using (KpiClient admin = Admin())
            {
                admin.Get("ProgressDetail.aspx?kpiid=" + id);
                Assert.Contains("工作流审进度甲原", admin.Html);
                Assert.Contains("工作流审进度甲新", admin.Html);
                admin.PostBack(null, P + "btnAgree");
                Assert.EndsWith("KPIList.aspx?groupid=6", admin.Url);
            }
            // Agreeing replaces only the current quarter with the pending text and keeps the other
            // quarter.
            Assert.Equal("工作流审进度甲新\t工作流审进度甲上季", Sql("SELECT Quarter" + Q + "Progress, Quarter" + OQ + "Progress FROM KPIProgress WHERE KPIID=@id", new { id }));
            Assert.Equal(0, _Site.Count("KPIProgressForUpdate WHERE KPIID=@id", new { id }));
            Assert.Equal("progress_of_modification_modified_review_approved", Sql("SELECT CurrentState FROM KPI WHERE KPIID=@id", new { id }));
            Assert.Equal(notices + 1, _Site.Count("LatestInfo WHERE UserName='unit6' AND Title LIKE '%进度修改的已审核通过%'"));
        }

        [Fact] // Not agreed drops the pending progress; unit admins refused
        public void AdministratorRefusesModifiedProgressAndUnitAdminsCannotReview()
        {
            int id = ModifiedProgress("工作流审进度乙");
            using (KpiClient unit = SignInTests.Portal(_Site, "unit6"))
            {
                // A unit administrator is sent from the progress detail page to the list rather
                // than to NoPermission.
                unit.Get("ProgressDetail.aspx?kpiid=" + id);
                Assert.EndsWith("KPIList.aspx?groupid=6", unit.Url);
            }
            using (KpiClient admin = Admin())
            {
                admin.Get("ProgressDetail.aspx?kpiid=" + id);
                admin.PostBack(null, P + "btnNotAgree");
            }
            // Refusing keeps the reported text, drops the pending row and records the refusal
            // state.
            Assert.Equal("工作流审进度乙原", Sql("SELECT Quarter" + Q + "Progress FROM KPIProgress WHERE KPIID=@id", new { id }));
            Assert.Equal(0, _Site.Count("KPIProgressForUpdate WHERE KPIID=@id", new { id }));
            Assert.Equal("progress_of_modification_modified_review_not_approved", Sql("SELECT CurrentState FROM KPI WHERE KPIID=@id", new { id }));
        }

        [Fact]
        public void AdministratorAppraisesAFinishedKPI()
        {
            // A KPI that finished yesterday and ended reporting, which makes it open to appraisal.
            int id = NewKPI("工作流年底考核甲", "progress_report_end", "NOW() - INTERVAL 1 DAY");
            NewProgress(id, "工作流本季进度", "工作流上季进度");
            int notices = _Site.Count("LatestInfo WHERE UserName='unit6' AND Title LIKE '%已年底考核,结果为良好%'");
            using (KpiClient admin = Admin())
            {
                admin.Get("EndOfTheYearAppraisal.aspx?kpiid=" + id);
                // The appraisal page shows group 6's name and the progress of the earlier quarter.
                Assert.Contains("市交通投资集团有限公司", admin.Html);
                Assert.Contains("工作流上季进度", admin.Html);
                // The rating chosen in rblKPIProgressState is stored in KPIProgressState,
                // alongside the assessment and the remark.
                admin.PostBack(new Dictionary<string, string>
                {
                    { P + "CKEditorEndOfTheYearAssessment", "工作流考核意见" }, { P + "rblKPIProgressState", "良好" }, { P + "txtKPIProgressRemark", "工作流备注" }
                }, P + "btnSubmit");
                Assert.EndsWith("KPIList.aspx?groupid=6", admin.Url);
            }
            Assert.Equal("工作流考核意见\t工作流备注\t良好", Sql("SELECT EndOfTheYearAssessment, KPIProgressRemark, KPIProgressState FROM KPIProgress WHERE KPIID=@id", new { id }));
            // Appraisal sets the state to end and keeps progress_report_end in PreState.
            Assert.Equal("end\tprogress_report_end", Sql("SELECT CurrentState, PreState FROM KPI WHERE KPIID=@id", new { id }));
            Assert.Equal(notices + 1, _Site.Count("LatestInfo WHERE UserName='unit6' AND Title LIKE '%已年底考核,结果为良好%'"));
        }

        [Fact] // Refused before the KPI finishes and to unit admins, also when one posts an administrator's form
        public void AppraisalIsRefusedBeforeTheFinishAndToUnitAdmins()
        {
            // Both KPIs ended reporting; one runs until the end of the year, the other finished
            // yesterday.
            int running = NewKPI("工作流年底考核乙", "progress_report_end"), finished = NewKPI("工作流年底考核丙", "progress_report_end", "NOW() - INTERVAL 1 DAY");
            NewProgress(running, "进度", "进度");
            NewProgress(finished, "进度", "进度");
            using (KpiClient admin = Admin())
            using (KpiClient unit = SignInTests.Portal(_Site, "unit6"))
            {
                // Even an administrator is sent back while the KPI has not finished.
                admin.Get("EndOfTheYearAppraisal.aspx?kpiid=" + running);
                Assert.EndsWith("KPIList.aspx?groupid=6", admin.Url);
                unit.Get("EndOfTheYearAppraisal.aspx?kpiid=" + finished);
                Assert.EndsWith("KPIList.aspx?groupid=6", unit.Url);
                admin.Get("EndOfTheYearAppraisal.aspx?kpiid=" + finished);
                // The unit administrator posts the administrator's loaded appraisal form and is
                // still sent back.
                unit.TakePage(admin);
                unit.PostBack(new Dictionary<string, string> { { P + "rblKPIProgressState", "优秀" } }, P + "btnSubmit");
                Assert.EndsWith("KPIList.aspx?groupid=6", unit.Url);
            }
            // No refused attempt changed the finished KPI's state.
            Assert.Equal("progress_report_end", Sql("SELECT CurrentState FROM KPI WHERE KPIID=@finished", new { finished }));
        }
    }
}
