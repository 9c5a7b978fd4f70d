/*
 * Tests the admin lifecycle and paging of two similar content lists, work news and policy
 * documents, and checks that a visitor cannot change them. A Job holds the table, column, page and
 * control names that differ between the two, so one routine can drive both through the same steps:
 * add, edit, search, show on the home page and delete. The SQL is built from the Job's names, and
 * values go through parameters.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace KPI.Tests
{
    [Collection("site")]
    public class NewsAndPolicyTests
    {
        private const string P = "ctl00$MainContent$";
        private readonly SiteFixture _Site;

        public NewsAndPolicyTests(SiteFixture site)
        {
            _Site = site;
        }

        /// <summary>
        /// Table, Id, Title and Time are SQL names; List, Add and Detail are pages; Query is the
        /// detail page's id parameter; and Field is the control-name stem to which Title and
        /// Content are appended.
        /// </summary>
        private class Job
        {
            public string Table, Id, Title, Time, List, Add, Detail, Query, Field;
        }

        private static readonly Job News = new Job { Table = "WorkNews", Id = "WorkNewsID", Title = "WorkNewsTitle", Time = "WorkNewsAddTime",
            List = "DynamicWorksList.aspx", Add = "AddDynamicWork.aspx", Detail = "DynamicWorkDetail.aspx", Query = "wnid", Field = "WorkNew" };
        private static readonly Job Policy = new Job { Table = "PolicyDocuments", Id = "PolicyDocumentID", Title = "PolicyDocumentTitle", Time = "PolicyDocumentAddTime",
            List = "PolicyDocumentsList.aspx", Add = "PolicyDocuments.aspx", Detail = "PolicyDocumentsDetail.aspx", Query = "pdid", Field = "PolicyDocument" };

        /// <summary>
        /// Loads the list first so that the search postback uses that list's form, then returns the
        /// result page.
        /// </summary>
        private string Search(KpiClient client, Job job, string word)
        {
            client.Get(job.List);
            return client.PostBack(new Dictionary<string, string> { { P + "txttitle", word } }, P + "btnSearch");
        }

        private void AddEditSearchHomeDelete(Job job, string word)
        {
            // Signs in through Login.aspx as the site administrator, not through the portal.
            using (KpiClient admin = SignInTests.SignIn(_Site, "admin", "admin123"))
            {
                admin.Get(job.Add);
                admin.PostBack(new Dictionary<string, string> { { P + job.Field + "Title", word + "初稿" }, { P + job.Field + "Content", "<p>正文一</p>" } }, P + "btnSave");
                // Saving a new row returns to the list, but saving an edit goes to its detail
                // page.
                Assert.EndsWith("/" + job.List, admin.Url);
                string id = _Site.Sql("SELECT " + job.Id + " FROM " + job.Table + " WHERE " + job.Title + " = CONCAT(@word, '初稿')", new { word });
                // Keeps the add time so it can be shown unchanged after the edit.
                string added = _Site.Sql("SELECT " + job.Time + " FROM " + job.Table + " WHERE " + job.Id + " = @id", new { id });

                Assert.Contains(word + "初稿", admin.Get(job.Add + "?id=" + id));
                admin.PostBack(new Dictionary<string, string> { { P + job.Field + "Title", word + "定稿" }, { P + job.Field + "Content", "<p>正文二</p>" } }, P + "btnSave");
                Assert.EndsWith("/" + job.Detail + "?" + job.Query + "=" + id, admin.Url);
                Assert.Contains(word + "定稿", admin.Html);
                Assert.Contains("<p>正文二</p>", admin.Html);
                Assert.Equal(added, _Site.Sql("SELECT " + job.Time + " FROM " + job.Table + " WHERE " + job.Id + " = @id", new { id }));

                // A search for a word no row contains must show zero; the plain word must match
                // only the row just added.
                Assert.Contains("总记录: 0", Search(admin, job, word + "无此词"));
                Assert.Contains("总记录: 1", Search(admin, job, word));
                // The list links use single quotes and the home page uses double quotes, so the
                // closing quote pins the exact id in each.
                Assert.Contains(job.Detail + "?" + job.Query + "=" + id + "'", admin.Html);
                Assert.Contains(job.Detail + "?" + job.Query + "=" + id + "\"", admin.Get("Index.aspx"));

                Search(admin, job, word);
                // The row's checkbox is the first input after the element whose rel holds the id;
                // its name is needed to tick it.
                string check = Regex.Match(admin.Html, "rel=\"" + id + "\"[^>]*>\\s*<input[^>]*name=\"([^\"]+)\"").Groups[1].Value;
                Assert.NotEqual("", check);
                // The search word is posted again so the postback keeps the filtered list it
                // deletes from.
                admin.PostBack(new Dictionary<string, string> { { P + "txttitle", word }, { check, "on" } }, P + "btnDeleteSelected");
                Assert.Contains("showMessage('删除成功.')", admin.Html);
                // The row is gone from the table, so this delete is not a soft delete.
                Assert.Equal("0", _Site.Sql("SELECT COUNT(*) FROM " + job.Table + " WHERE " + job.Id + " = @id", new { id }));
            }
        }

        [Fact]
        public void AdminAddsEditsFindsShowsAndDeletesWorkNews()
        {
            AddEditSearchHomeDelete(News, "新闻测试甲");
        }

        [Fact]
        public void AdminAddsEditsFindsShowsAndDeletesPolicyDocument()
        {
            AddEditSearchHomeDelete(Policy, "公告测试乙");
        }

        [Fact] // Rows never modified (no modify time) are listed too
        public void NextPageOfASearchShowsTheRowsPastTheFirstTwenty()
        {
            using (KpiClient admin = SignInTests.SignIn(_Site, "admin", "admin123"))
            {
                foreach (Job job in new[] { News, Policy })
                {
                    // Inserts 25 rows with only title and add time, one day apart, so they sort by
                    // time with 25 as the newest.
                    _Site.Sql("INSERT INTO " + job.Table + " (" + job.Title + ", " + job.Time + ") SELECT CONCAT('翻页测试', seq), '2001-01-01' + INTERVAL seq DAY FROM seq_1_to_25");
                    Assert.Contains("总记录: 25", Search(admin, job, "翻页测试"));
                    // Counts detail links: 20 on the first page, and 5 on the next.
                    Assert.Equal(20, Regex.Matches(admin.Html, job.Detail + "\\?").Count);
                    admin.PostBack(new Dictionary<string, string> { { P + "txttitle", "翻页测试" } }, null, P + "PageControlPD$btnnext");
                    Assert.Contains("总记录: 25", admin.Html);
                    Assert.Equal(5, Regex.Matches(admin.Html, job.Detail + "\\?").Count);
                    // The brackets keep "1" from matching 10 to 19; the oldest row is on page two
                    // and the newest is not, so the order is newest first.
                    Assert.Contains(">翻页测试1<", admin.Html);
                    Assert.DoesNotContain(">翻页测试25<", admin.Html);
                }
            }
        }

        [Fact]
        public void VisitorCannotDeleteEditOrAdd()
        {
            // A portal visitor sees the list and detail pages without delete, checkboxes or edit,
            // and the add page sends it back to the list.
            using (KpiClient visitor = SignInTests.Portal(_Site, "visitor1"))
            {
                foreach (Job job in new[] { News, Policy })
                {
                    Assert.Contains(job.Detail + "?", visitor.Get(job.List));
                    Assert.DoesNotContain("btnDeleteSelected", visitor.Html);
                    Assert.DoesNotContain("type=\"checkbox\"", visitor.Html);
                    Assert.DoesNotContain("btnEdit", visitor.Get(job.Detail + "?" + job.Query + "=1"));
                    visitor.Get(job.Add);
                    Assert.EndsWith("/" + job.List, visitor.Url);
                }
            }
        }
    }
}
