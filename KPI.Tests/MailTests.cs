/*
 * End-to-end checks of the site's mail pages, each driving KpiClient browsers signed in through
 * the portal and checking results both in the HTML and with direct SQL on the test database. Some
 * tests send mail through WriteMail postbacks; others seed rows with SQL and then read, reply,
 * page or delete through the inbox pages. The static helpers pull single values out of returned
 * HTML with regular expressions, so they depend on the markup of the list and form pages. All
 * classes in the "site" collection share one running site and database, so subjects and contents
 * carry random suffixes to stay unique.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace KPI.Tests
{
    [Collection("site")]
    public class MailTests
    {
        /// <summary>
        /// Prefix Web Forms gives controls inside the master page's MainContent placeholder; posted
        /// fields must use these full names, such as P + "btnSend".
        /// </summary>
        private const string P = "ctl00$MainContent$";
        private readonly SiteFixture _Site;

        public MailTests(SiteFixture site)
        {
            _Site = site;
        }

        /// <summary>
        /// Finds the first input tag with exactly this name and returns its HTML-decoded value
        /// attribute; yields "" when there is no such tag or no value, because a failed match has
        /// an empty group.
        /// </summary>
        private static string Value(string html, string name)
        {
            string tag = Regex.Match(html, "<input[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>").Value;
            return WebUtility.HtmlDecode(Regex.Match(tag, "value=\"([^\"]*)\"").Groups[1].Value);
        }

        private static string RowCheckBox(string html, string id)
        {
            // Singleline lets the pattern cross line breaks; the tempered token forbids another
            // chbSelect between the checkbox and the link, so a checkbox is never paired with a
            // later row's link, and the closing quote keeps id 12 from matching a link to id 123.
            // Returns "" when the mail is not listed.
            return Regex.Match(html, "name=\"([^\"]+chbSelect)\"(?:(?!chbSelect).)*?MailDetail\\.aspx\\?id=" + id + "\"", RegexOptions.Singleline).Groups[1].Value;
        }

        private static string ReadState(string html, string id)
        {
            // Takes the read-state label nearest before the row's link; excluding lMailIsRead in
            // between keeps a label from one row from pairing with another row's link.
            return Regex.Match(html, "(未读|已读)</span>(?:(?!lMailIsRead).)*?MailDetail\\.aspx\\?id=" + id + "\"", RegexOptions.Singleline).Groups[1].Value;
        }

        private static int MenuCount(string html)
        {
            // The menu link shows a count in parentheses only when there is one; a link without it
            // counts as zero, and a missing link fails the test.
            Match m = Regex.Match(html, ">邮件(?: \\((\\d+)\\))?</a>");
            Assert.True(m.Success);
            return m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0;
        }

        // A group mail reaches its document receiver (not the sender's own group) with the attachment, saved under its own extension; sender's delete hides only its copy.
        [Fact]
        public void GroupMailWithAttachmentReachesReceiversAndSenderDeletesOnlyOwnCopy()
        {
            // A six-character random suffix keeps the subject unique, so the SQL lookup by subject
            // finds only this mail.
            string subject = "附件邮件" + Guid.NewGuid().ToString("N").Substring(0, 6);
            byte[] bytes = Encoding.ASCII.GetBytes("attachment bytes");
            using (KpiClient unit5 = SignInTests.Portal(_Site, "unit5"))
            {
                unit5.Get("WriteMail.aspx");
                // The hidden receiver field is space-separated; the expected rows below contain
                // unit4 and visitor4 but no row for unit5, even though 5 is listed.
                unit5.PostBackWithFile(new Dictionary<string, string> { { P + "hfMailRecievers", "4 5 visitor4" }, { P + "txtMailSubject", subject }, { P + "CKEditorMailContent", "<p>正文</p>" } },
                    P + "btnSend", P + "fuMailAtt", "j17att.v2.txt", bytes);
                // A successful send redirects to the outbox; a refused one stays on WriteMail.
                Assert.EndsWith("/MailOutbox.aspx", unit5.Url);
                string id = _Site.Sql("SELECT MailID FROM MailMessage WHERE MailSubject = @subject AND MailFrom = 'unit5'", new { subject });
                // GROUP_CONCAT ordered by receiver gives a fixed string to compare; each ":0" is
                // an unread copy.
                Assert.Equal("unit4:0,visitor4:0", _Site.Sql("SELECT GROUP_CONCAT(CONCAT(Reciever, ':', IsRead) ORDER BY Reciever) FROM MailReciever WHERE MailID = @id", new { id }));
                string att = _Site.Sql("SELECT MailAttFile FROM MailMessage WHERE MailID = @id", new { id });
                // Only the last extension is kept apart: "j17att.v2.txt" is stored as
                // mailattfile/<year and month>/j17att.v2_<36-character GUID>.txt.
                Assert.Matches("^mailattfile/" + DateTime.Now.ToString("yyyyMM") + "/j17att\\.v2_[0-9a-f-]{36}\\.txt$", att);

                using (KpiClient unit4 = SignInTests.Portal(_Site, "unit4"))
                {
                    Assert.Equal("未读", ReadState(unit4.Get("MailInbox.aspx"), id));
                    unit4.Get("MailDetail.aspx?id=" + id);
                    Assert.Contains("href=\"" + _Site.BaseUrl + att + "\"", unit4.Html);
                    // The stored path is relative to the site root, so fetching it returns the
                    // uploaded bytes.
                    Assert.Equal("attachment bytes", unit4.Get(att));
                }

                // unit5.Html is still the outbox page from the send redirect, so the new mail's
                // row and checkbox must be there.
                Assert.NotEqual("", RowCheckBox(unit5.Html, id));
                Assert.Contains("MailDetail.aspx?id=" + id + "\"", unit5.Get("MailSent.aspx"));
                // Reloads the outbox so that the postback carries the outbox form's hidden fields
                // and not the sent list's.
                unit5.Get("MailOutbox.aspx");
                // "on" is what a browser posts for a ticked checkbox.
                unit5.PostBack(new Dictionary<string, string> { { RowCheckBox(unit5.Html, id), "on" } }, P + "btnDelete");
                Assert.Contains("删除成功", unit5.Html);
                Assert.DoesNotContain("MailDetail.aspx?id=" + id + "\"", unit5.Html);
                Assert.DoesNotContain("MailDetail.aspx?id=" + id + "\"", unit5.Get("MailSent.aspx"));
                // The sender's delete only sets MailIsDelete to 1, while both receiver rows stay,
                // so receivers keep their copies.
                Assert.Equal("1\t2", _Site.Sql("SELECT MailIsDelete, (SELECT COUNT(*) FROM MailReciever WHERE MailID = @id) FROM MailMessage WHERE MailID = @id", new { id }));
            }
        }

        // An empty subject, or an attachment of a type that is not allowed, is refused and no mail is stored.
        [Fact]
        public void MailWithoutSubjectIsRefused()
        {
            // Unique content lets the final count find any mail stored by either attempt.
            string content = "无主题" + Guid.NewGuid().ToString("N");
            using (KpiClient unit5 = SignInTests.Portal(_Site, "unit5"))
            {
                unit5.Get("WriteMail.aspx");
                unit5.PostBack(new Dictionary<string, string> { { P + "hfMailRecievers", "4" }, { P + "txtMailSubject", "" }, { P + "CKEditorMailContent", content } }, P + "btnSend");
                Assert.EndsWith("/WriteMail.aspx", unit5.Url);
                // Posts from the page that the refused send returned, so its hidden fields are
                // current; a .aspx attachment must be refused.
                unit5.PostBackWithFile(new Dictionary<string, string> { { P + "hfMailRecievers", "4" }, { P + "txtMailSubject", "页面附件" }, { P + "CKEditorMailContent", content } },
                    P + "btnSend", P + "fuMailAtt", "j17page.aspx", Encoding.ASCII.GetBytes("j17"));
                Assert.EndsWith("/WriteMail.aspx", unit5.Url);
                Assert.Contains("不允许的附件类型.", unit5.Html);
                // Zero rows proves that neither refused send stored anything.
                Assert.Equal("0", _Site.Sql("SELECT COUNT(*) FROM MailMessage WHERE MailContent = @content", new { content }));
            }
        }

        // Listed unread; reading marks it read and drops the menu count, shows the body without a style block; reply prefills with the sender's name as text;
        // delete removes only the reader's copy; other users can neither read nor reply to it, and an unknown id goes to the inbox.
        [Fact]
        public void ReadingMarksReadLowersMenuCountRepliesAndDeletesOnlyReadersCopy()
        {
            string subject = "阅读邮件" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Sql returns rows from every result set, and the INSERT yields none, so only
            // LAST_INSERT_ID comes back as the new id; the content carries a style block that the
            // detail page must drop.
            string id = _Site.Sql("INSERT INTO MailMessage (MailSubject, MailContent, MailFrom, MailSendTime, CreatedTime, MailIsDelete, MailRecievers) VALUES "
                + "(@subject, '<p>请阅</p><style>p { color: red; }</style>', 'unit5', NOW(), NOW(), 0, 'unit4'); SELECT LAST_INSERT_ID();", new { subject });
            // The sender's display name is given angle brackets so that the reply page must show
            // it escaped as text.
            _Site.Sql("INSERT INTO MailReciever (MailID, Reciever, IsRead) VALUES (@id, 'unit4', 0); UPDATE PortalUser SET C_Name = '陈静 <西城区>' WHERE Username = 'unit5'", new { id });
            // unit3 is neither sender nor receiver: its detail request goes back to the inbox, its
            // reply page has no subject, and the nonexistent id 0 also goes to the inbox.
            using (KpiClient unit3 = SignInTests.Portal(_Site, "unit3"))
            {
                unit3.Get("MailDetail.aspx?id=" + id);
                Assert.EndsWith("/MailInbox.aspx", unit3.Url);
                Assert.DoesNotContain(subject, unit3.Get("WriteMail.aspx?mailid=" + id));
                unit3.Get("MailDetail.aspx?id=0");
                Assert.EndsWith("/MailInbox.aspx", unit3.Url);
            }
            using (KpiClient unit4 = SignInTests.Portal(_Site, "unit4"))
            {
                unit4.Get("MailInbox.aspx");
                Assert.Equal("未读", ReadState(unit4.Html, id));
                int unread = MenuCount(unit4.Html);
                // Compared as text because Sql returns strings; the menu count must equal every
                // unread copy unit4 holds, including those from other tests.
                Assert.Equal(_Site.Sql("SELECT COUNT(*) FROM MailReciever WHERE Reciever = 'unit4' AND IsRead = 0"), unread.ToString());

                Assert.Contains(subject, unit4.Get("MailDetail.aspx?id=" + id));
                Assert.Contains("<p>请阅</p>", unit4.Html);
                Assert.DoesNotContain("<style>p", unit4.Html);
                // Opening the detail page sets IsRead to 1 on the only receiver row.
                Assert.Equal("1", _Site.Sql("SELECT IsRead FROM MailReciever WHERE MailID = @id", new { id }));
                unit4.Get("MailInbox.aspx");
                Assert.Equal("已读", ReadState(unit4.Html, id));
                Assert.Equal(unread - 1, MenuCount(unit4.Html));

                // Reopens the detail page because Reply is a postback from that page's form; null
                // fields post only the hidden ones and the button.
                unit4.Get("MailDetail.aspx?id=" + id);
                unit4.PostBack(null, P + "btnReply");
                Assert.EndsWith("/WriteMail.aspx?mailid=" + id, unit4.Url);
                // The reply subject is the original subject with a prefix, and its receiver field
                // is the sender's user name.
                Assert.Equal("回复: " + subject, Value(unit4.Html, P + "txtMailSubject"));
                Assert.Equal("unit5", Value(unit4.Html, P + "hfMailRecievers"));
                Assert.Contains("陈静 &lt;西城区&gt;", unit4.Html);

                unit4.Get("MailDetail.aspx?id=" + id);
                unit4.PostBack(null, P + "btnDelete");
                Assert.EndsWith("/MailInbox.aspx", unit4.Url);
                Assert.DoesNotContain("MailDetail.aspx?id=" + id + "\"", unit4.Html);
                // The receiver's delete removes its MailReciever row and leaves MailIsDelete at 0,
                // unlike the sender's delete, which only sets the flag.
                Assert.Equal("0\t0", _Site.Sql("SELECT MailIsDelete, (SELECT COUNT(*) FROM MailReciever WHERE MailID = @id) FROM MailMessage WHERE MailID = @id", new { id }));
            }
        }

        // Pages of 20 on MailInbox (go past the end clamps to the last page, delete selected there) and MailInboxEx (next).
        [Fact]
        public void InboxPagesByTwentyAndDeletesSelectedOnALaterPage()
        {
            // Seeds 22 mails from visitor5 to unit5 from a 1-to-22 sequence table, with two-digit
            // subjects 01 to 22 and send times that rise with the number, so 01 is the oldest; the
            // receiver rows leave IsRead at its column default.
            _Site.Sql("INSERT INTO MailMessage (MailSubject, MailContent, MailFrom, MailSendTime, CreatedTime, MailIsDelete, MailRecievers) SELECT CONCAT('收件翻页', LPAD(seq, 2, '0')), '<p>翻页</p>', "
                + "'visitor5', '2001-01-01' + INTERVAL seq MINUTE, NOW(), 0, 'unit5' FROM seq_1_to_22; "
                + "INSERT INTO MailReciever (MailID, Reciever) SELECT MailID, 'unit5' FROM MailMessage WHERE MailSubject LIKE '收件翻页%' AND MailFrom = 'visitor5';");
            string oldest = _Site.Sql("SELECT MailID FROM MailMessage WHERE MailSubject = '收件翻页01' AND MailFrom = 'visitor5'");
            // Counts all of unit5's inbox rows, including those from other tests, so the page
            // numbers follow whatever is there.
            int total = int.Parse(_Site.Sql("SELECT COUNT(*) FROM MailReciever WHERE Reciever = 'unit5'"));
            // Ceiling division by 20: 22 rows give (22+19)/20 = 2 pages, and 41 rows give 3.
            int pages = (total + 19) / 20;
            using (KpiClient unit5 = SignInTests.Portal(_Site, "unit5"))
            {
                unit5.Get("MailInbox.aspx");
                Assert.Contains("总记录: " + total, unit5.Html);
                Assert.Contains("第 1 / " + pages + " 页", unit5.Html);
                // The oldest mail is absent from page one because the list runs newest first.
                Assert.DoesNotContain("收件翻页01", unit5.Html);
                // Page 99 is posted through the goto link's event target; the page must clamp it
                // to the last page.
                unit5.PostBack(new Dictionary<string, string> { { P + "txtGotoPage", "99" } }, null, P + "lbtnGotoPage");
                Assert.Contains("第 " + pages + " / " + pages + " 页", unit5.Html);
                unit5.PostBack(new Dictionary<string, string> { { RowCheckBox(unit5.Html, oldest), "on" } }, P + "btnDelete");
                Assert.Contains("删除成功", unit5.Html);
                Assert.Contains("总记录: " + (total - 1), unit5.Html);
                // The receiver's delete removes the row for the oldest mail and leaves the message
                // unflagged.
                Assert.Equal("0\t0", _Site.Sql("SELECT MailIsDelete, (SELECT COUNT(*) FROM MailReciever WHERE MailID = @oldest) FROM MailMessage WHERE MailID = @oldest", new { oldest }));

                // One row fewer: (total-1+19)/20 simplifies to (total+18)/20.
                pages = (total + 18) / 20;
                unit5.Get("MailInboxEx.aspx");
                Assert.Contains("第 1 / " + pages + " 页", unit5.Html);
                // The next page is reached through the next link's event target, with no button.
                unit5.PostBack(null, null, P + "lbtnNextPage");
                Assert.Contains("第 2 / " + pages + " 页", unit5.Html);
                // Page 2 must contain the second-oldest seeded mail.
                Assert.Contains("收件翻页02", unit5.Html);
            }
        }

        // The seed's draft of unit1 is in its drafts and not in its outbox.
        [Fact]
        public void SeedDraftIsListedInDraftsOnly()
        {
            using (KpiClient unit1 = SignInTests.Portal(_Site, "unit1"))
            {
                // The draft subject comes from the seed data, not from any test.
                Assert.Contains("关于KPI调整的说明（草稿）", unit1.Get("MailDraft.aspx"));
                Assert.DoesNotContain("关于KPI调整的说明（草稿）", unit1.Get("MailOutbox.aspx"));
            }
        }
    }
}
