/*
 * Exercises the KPI list pages, the historical-data and progress-data pages and the JSON KPI
 * operation service through signed-in HTTP clients against the shared site fixture. Each test
 * inserts its own KPI rows with direct SQL through NewKPI, drives the site as a visitor, unit
 * administrator, administrator or super user, and then checks the rendered HTML, the URL it was
 * sent to or the database rows. Several tests hand one client's loaded page to another with
 * TakePage before posting back, so permission checks are proven on postbacks as well as on first
 * loads. Notice and mail counts are taken before and after an action, so rows left by other tests
 * in the same database do not change the outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace KPI.Tests
{
    /// <summary>
    /// Being in the "site" xUnit collection gives this class the shared SiteFixture and keeps its
    /// tests from running in parallel with the other classes of that collection.
    /// </summary>
    [Collection("site")]
    public class KPIListTests
    {
        /// <summary>
        /// Name prefix ASP.NET gives controls inside the master page's MainContent placeholder;
        /// every posted field name and event target must carry it to reach the page's controls.
        /// </summary>
        private const string P = "ctl00$MainContent$";
        private readonly SiteFixture _Site;

        public KPIListTests(SiteFixture site)
        {
            _Site = site;
        }

        /// <summary>
        /// Last calendar year as text, the value posted in the historical-data year drop-down and
        /// query string; it is computed once when the class is loaded.
        /// </summary>
        private static readonly string LastYear = (DateTime.Now.Year - 1).ToString();

        /// <summary>
        /// Inserts a KPI for the given group and state that runs from January 1 of this year to one
        /// second before next January 1, created by "unit" plus the group number, and returns the
        /// new KPIID. For group 4 the creator is unit4, the unit administrator the tests sign in
        /// with. The SELECT LAST_INSERT_ID() travels in the same Sql call, so the text returned is
        /// this insert's ID.
        /// </summary>
        private int NewKPI(int group, string content, string state)
        {
            return int.Parse(_Site.Sql("INSERT INTO KPI (GroupID, KPIContent, ActionPlans, StartTime, FinishTime, CurrentState, KPIAddTime, TheYear, CreateUserName) VALUES "
                + "(@group, @content, '计划', MAKEDATE(YEAR(NOW()),1), MAKEDATE(YEAR(NOW())+1,1) - INTERVAL 1 SECOND, @state, NOW(), YEAR(NOW()), CONCAT('unit', @group)); SELECT LAST_INSERT_ID();",
                new { group, content, state }));
        }

        /// <summary>
        /// Posts to the named web method of KPIOperateSvc.asmx and counts it as succeeded only when
        /// the reply body is exactly {"d":true}, the script-service form of a true result.
        /// </summary>
        private static void Succeeds(KpiClient client, string method, string json)
        {
            client.PostJson("KPIOperateSvc.asmx/" + method, json);
            Assert.Equal("{\"d\":true}", client.Html);
        }

        [Fact]
        public void HomeShowsHomePageGroupsWithThisYearsKPIsOrOneGroup()
        {
            // One approved KPI for group 4 and one for group 5, so the home page's group filter
            // can be told apart.
            NewKPI(4, "列表首页甲", "review_approved");
            NewKPI(5, "列表首页乙", "review_approved");
            using (KpiClient visitor = SignInTests.Portal(_Site, "visitor4"))
            {
                string html = visitor.Get("Index.aspx");
                Assert.Contains("东城区人民政府", html);
                Assert.Contains("列表首页甲", html);
                Assert.DoesNotContain("列表首页乙", html);
                // A KPI the site holds for last year (it shows up in the historical data below)
                // must stay off the home page, which lists only this year's.
                Assert.DoesNotContain("建成口袋公园10个", html);
                // Group 5's own KPI is hidden from visitor4, but a link to that group's home page
                // is offered.
                Assert.Contains("href=\"Index.aspx?groupid=5\"", html);
                Assert.Contains("工作动态", html);
                Assert.Contains("通知公告", html);
                // With groupid in the query string the home page lists that group instead of the
                // visitor's own.
                html = visitor.Get("Index.aspx?groupid=5");
                Assert.Contains("列表首页乙", html);
                Assert.DoesNotContain("列表首页甲", html);
            }
        }

        [Fact] // Visitors are refused, also when one posts an administrator's list back; a postback after the sign-in is gone goes to Login
        public void UnitAdminLandsOnHisOwnGroupAndVisitorsAreRefused()
        {
            NewKPI(4, "列表本单位甲", "review_pending");
            using (KpiClient unit = SignInTests.Portal(_Site, "unit4"))
            {
                // Without a groupid, unit4 is shown the list of its own group 4 and no other
                // group's heading.
                string html = unit.Get("KPIList.aspx");
                Assert.Contains("<h3>东城区人民政府</h3>", html);
                Assert.Contains("列表本单位甲", html);
                Assert.DoesNotContain("<h3>市发展和改革委员会</h3>", html);
            }
            using (KpiClient visitor = SignInTests.Portal(_Site, "visitor4"))
            using (KpiClient admin = SignInTests.SignIn(_Site, "admin", "admin123"))
            {
                visitor.Get("KPIList.aspx?groupid=4");
                Assert.EndsWith("/NoPermission.aspx", visitor.Url);
                admin.Get("KPIList.aspx?groupid=4");
                // The visitor posts back the page the administrator loaded, so the refusal holds
                // even with an administrator's form state.
                visitor.TakePage(admin);
                visitor.PostBack(null);
                Assert.EndsWith("/NoPermission.aspx", visitor.Url);
                admin.DropSessionCookie();
                admin.PostBack(null);
                Assert.EndsWith("/Login.aspx", admin.Url);
            }
        }

        [Fact] // Actions by role, state and group
        public void ListActionsFollowRoleStateAndGroup()
        {
            // Three group 4 KPIs in states that must offer different actions: awaiting review,
            // approved, and with a modification request under way.
            int pending = NewKPI(4, "列表动作甲", "review_pending"), approved = NewKPI(4, "列表动作乙", "review_approved");
            int applying = NewKPI(4, "列表动作丙", "kpi_of_modification_applying");
            using (KpiClient unit = SignInTests.Portal(_Site, "unit4"))
            {
                string html = unit.Get("KPIList.aspx?groupid=4");
                // For the unit administrator a pending KPI can be edited and deleted, and an
                // approved one can ask for modification and report progress.
                Assert.Contains("/KPIEdit.aspx?kpiid=" + pending + "\"", html);
                Assert.Contains("kpiOperate('DeleteKPI', " + pending + ",", html);
                Assert.Contains("kpiOperate('KPIModificationRequest', " + approved + ",", html);
                Assert.Contains("/ProgressReport.aspx?kpiid=" + approved + "\"", html);
                // The text "', id," matches any kpiOperate call carrying this ID as its second
                // argument, so its absence means the KPI under a modification request gets no
                // action buttons at all and no page links.
                Assert.DoesNotContain("', " + applying + ",", html);
                Assert.DoesNotContain("kpiid=" + applying, html);
                Assert.DoesNotContain("kpiOperate('ReviewApproved'", html);
            }
            using (KpiClient admin = SignInTests.SignIn(_Site, "admin", "admin123"))
            {
                string html = admin.Get("KPIList.aspx?groupid=4");
                // The administrator reviews a pending KPI either way and decides a modification
                // request with true or false, but gets no edit link and no action on an approved
                // KPI.
                Assert.Contains("kpiOperate('ReviewApproved', " + pending + ",", html);
                Assert.Contains("kpiOperate('ReviewNotApproved', " + pending + ",", html);
                Assert.Contains("kpiOperate('KPIModificationRequestReview', " + applying + ", true,", html);
                Assert.Contains("kpiOperate('KPIModificationRequestReview', " + applying + ", false,", html);
                Assert.DoesNotContain("kpiid=" + pending, html);
                Assert.DoesNotContain("', " + approved + ",", html);
            }
            // A unit administrator of another group and the super user both see group 4's KPIs
            // read-only: listed, but with no kpiOperate button and no edit link; the using inside
            // the loop disposes each client in turn.
            foreach (KpiClient other in new[] { SignInTests.Portal(_Site, "unit5"), SignInTests.SignIn(_Site, "super", "super123") })
            {
                using (other)
                {
                    string html = other.Get("KPIList.aspx?groupid=4");
                    Assert.Contains("列表动作甲", html);
                    Assert.DoesNotContain("return kpiOperate(", html);
                    Assert.DoesNotContain("kpiid=" + pending, html);
                }
            }
        }

        [Fact] // A visitor posting an administrator's page back is refused
        public void HistoricalDataShowsTheChosenYear()
        {
            // This year's group 4 KPI must not appear in last year's data.
            NewKPI(4, "列表今年甲", "review_approved");
            using (KpiClient admin = SignInTests.SignIn(_Site, "admin", "admin123"))
            {
                admin.Get("HistoricalData.aspx");
                // Posts back with no button and the year drop-down as event target, the way an
                // automatic postback on changing the year would.
                string html = admin.PostBack(new Dictionary<string, string> { { P + "ddlYear", LastYear } }, null, P + "ddlYear");
                Assert.Contains("建成口袋公园10个", html);
                Assert.Contains("固定资产投资增长8%", html);
                Assert.DoesNotContain("列表今年甲", html);
                // The y and groupid query parameters give the same year but narrow it to group 4,
                // so the other last-year KPI drops out.
                html = admin.Get("HistoricalData.aspx?y=" + LastYear + "&groupid=4");
                Assert.Contains("建成口袋公园10个", html);
                Assert.DoesNotContain("固定资产投资增长8%", html);
                Assert.DoesNotContain("列表今年甲", html);
                using (KpiClient visitor = SignInTests.Portal(_Site, "visitor4"))
                {
                    visitor.TakePage(admin);
                    visitor.PostBack(null);
                    Assert.EndsWith("/NoPermission.aspx", visitor.Url);
                }
            }
        }

        [Fact]
        public void AdministratorApprovesThroughTheServiceAndTheCreatorIsNotified()
        {
            int id = NewKPI(4, "列表审核甲", "review_pending");
            // Notices for unit4 about the approval whose link ends at group 4's list for that
            // user; counted before and after to allow for older rows.
            string notices = "LatestInfo WHERE UserName='unit4' AND Title LIKE '%KPI指标已审核通过%' AND Url LIKE '%/KPIList.aspx?groupid=4&username=unit4'";
            int before = _Site.Count(notices);
            using (KpiClient admin = SignInTests.SignIn(_Site, "admin", "admin123"))
            {
                Succeeds(admin, "ReviewApproved", "{\"id\":" + id + "}");
            }
            // Sql returns the selected columns joined by tabs; approval sets the current state and
            // moves the former one into PreState.
            Assert.Equal("review_approved\treview_pending", _Site.Sql("SELECT CurrentState, PreState FROM KPI WHERE KPIID=@id", new { id }));
            Assert.Equal(before + 1, _Site.Count(notices));
        }

        [Fact] // Refusal, modification and progress requests mail the administrators, their reviews, delete
        public void ServiceRequestsReviewsAndDeletes()
        {
            // Four group 4 KPIs: one to refuse, an approved one for a modification request, one
            // under progress reporting and one to delete.
            int refused = NewKPI(4, "列表服务甲", "review_pending"), kpi = NewKPI(4, "列表服务乙", "review_approved");
            int progress = NewKPI(4, "列表服务丙", "progress_of_reporting"), deleted = NewKPI(4, "列表服务丁", "review_pending");
            // The progress modification request needs a KPIProgress row for the KPI.
            _Site.Sql("INSERT INTO KPIProgress (KPIID, Quarter1Progress, KPIProgressState) VALUES (@progress, '进度', 'processing')", new { progress });
            // Mails from unit4 to the two named administrators, admin and admin2, linking to group
            // 4's list.
            string mails = "MailReciever r JOIN MailMessage m ON m.MailID=r.MailID WHERE m.MailFrom='unit4' AND m.MailSubject LIKE '东城区人民政府申请修改%' AND r.Reciever IN ('admin','admin2')"
                + " AND m.MailContent LIKE '%/KPIList.aspx?groupid=4\"%'";
            int before = _Site.Count(mails);
            using (KpiClient unit = SignInTests.Portal(_Site, "unit4"))
            {
                Succeeds(unit, "KPIModificationRequest", "{\"id\":" + kpi + "}");
                Succeeds(unit, "KPIProgressModificationRequest", "{\"id\":" + progress + "}");
                Succeeds(unit, "DeleteKPI", "{\"id\":" + deleted + "}");
                // A deleted KPI leaves the unit's list, while the check further down shows its row
                // is kept with IsDeleted set.
                Assert.DoesNotContain("列表服务丁", unit.Get("KPIList.aspx?groupid=4"));
                // Deleting ID 0, which matches no KPI, reports false instead of true.
                unit.PostJson("KPIOperateSvc.asmx/DeleteKPI", "{\"id\":0}");
                Assert.Equal("{\"d\":false}", unit.Html);
            }
            // Two requests, each received by both admin and admin2, give 2 × 2 = 4 new receiver
            // rows.
            Assert.Equal(before + 4, _Site.Count(mails));
            Assert.Equal("kpi_of_modification_applying\tprogress_of_modification_applying\t1",
                _Site.Sql("SELECT (SELECT CurrentState FROM KPI WHERE KPIID=@kpi), (SELECT CurrentState FROM KPI WHERE KPIID=@progress), (SELECT IsDeleted FROM KPI WHERE KPIID=@deleted)", new { kpi, progress, deleted }));
            using (KpiClient admin = SignInTests.SignIn(_Site, "admin", "admin123"))
            {
                // Refusal, a denied modification request and a granted progress modification
                // request each set their own CurrentState, checked below.
                Succeeds(admin, "ReviewNotApproved", "{\"id\":" + refused + "}");
                Succeeds(admin, "KPIModificationRequestReview", "{\"id\":" + kpi + ",\"approved\":false}");
                Succeeds(admin, "KPIProgressModificationRequestReview", "{\"id\":" + progress + ",\"approved\":true}");
            }
            Assert.Equal("review_not_approved\tkpi_of_modification_request_review_not_approved\tprogress_of_modification_request_review_approved",
                _Site.Sql("SELECT (SELECT CurrentState FROM KPI WHERE KPIID=@refused), (SELECT CurrentState FROM KPI WHERE KPIID=@kpi), (SELECT CurrentState FROM KPI WHERE KPIID=@progress)", new { refused, kpi, progress }));
        }

        [Fact] // The latest quarter's progress is shown and exported
        public void AdministratorSeesProgressDataAndExportsASheetPerGroup()
        {
            int id = NewKPI(4, "列表进度数据甲", "progress_of_reporting");
            _Site.Sql("INSERT INTO KPIProgress (KPIID, Quarter1Progress, Quarter2Progress, KPIProgressState) VALUES (@id, '列表进度数据一季度', '列表进度数据二季度', 'processing')", new { id });
            using (KpiClient unit = SignInTests.Portal(_Site, "unit4"))
            {
                // A unit administrator is refused the progress-data page.
                unit.Get("KPIProgressData.aspx");
                Assert.EndsWith("/NoPermission.aspx", unit.Url);
            }
            using (KpiClient admin = SignInTests.SignIn(_Site, "admin", "admin123"))
            {
                string html = admin.Get("KPIProgressData.aspx");
                // The list shows the KPI's latest filled quarter, here quarter 2, next to a KPI of
                // another group.
                Assert.Contains("列表进度数据二季度", html);
                Assert.Contains("全年完成重点项目投资120亿元", html);
                // Exporting all groups yields one worksheet for every row in the Group table.
                Assert.Equal(_Site.Count("`Group`"), Sheets(admin.PostBack(null, P + "btnExport")));
                admin.Get("KPIProgressData.aspx");
                // The "-2" option of the group drop-down, checked below against the groups whose
                // GroupCategoryID is 2, lists this group 4 KPI but not that other group's.
                html = admin.PostBack(new Dictionary<string, string> { { P + "ddlGroups", "-2" } }, null, P + "ddlGroups");
                Assert.Contains("列表进度数据甲", html);
                Assert.DoesNotContain("全年完成重点项目投资120亿元", html);
                Assert.Equal(_Site.Count("`Group` WHERE GroupCategoryID=2"), Sheets(admin.PostBack(new Dictionary<string, string> { { P + "ddlGroups", "-2" } }, P + "btnExport")));
                // Each new selection starts from a fresh load of the page before its postback.
                admin.Get("KPIProgressData.aspx");
                // Choosing "4" narrows the list to group 4, leaving out last year's and other
                // groups' KPIs.
                html = admin.PostBack(new Dictionary<string, string> { { P + "ddlGroups", "4" } }, null, P + "ddlGroups");
                Assert.Contains("列表进度数据甲", html);
                Assert.DoesNotContain("建成口袋公园10个", html);
                admin.PostBack(new Dictionary<string, string> { { P + "ddlGroups", "4" } }, P + "btnExport");
                // An .xlsx file is a zip archive whose text cells are stored in
                // xl/sharedStrings.xml; only the latest quarter's text is exported.
                using (ZipArchive xlsx = new ZipArchive(new MemoryStream(admin.Bytes)))
                using (StreamReader strings = new StreamReader(xlsx.GetEntry("xl/sharedStrings.xml").Open()))
                {
                    string text = strings.ReadToEnd();
                    Assert.Contains("列表进度数据二季度", text);
                    Assert.DoesNotContain("列表进度数据一季度", text);
                }
            }
        }

        /// <summary>
        /// Checks the body starts with the zip local-file-header signature and counts the distinct
        /// worksheet part names in the raw text. Each name appears more than once in a zip (local
        /// header, central directory), so Distinct is needed: a workbook with sheet1.xml and
        /// sheet2.xml counts 2, not 4 or more.
        /// </summary>
        private static int Sheets(string xlsx)
        {
            Assert.StartsWith("PK\u0003\u0004", xlsx);
            return Regex.Matches(xlsx, "xl/worksheets/sheet\\d+\\.xml").Cast<Match>().Select(m => m.Value).Distinct().Count();
        }
    }
}
