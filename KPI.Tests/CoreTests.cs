/*
 * End-to-end tests that drive the running site through KpiClient and share one SiteFixture through
 * the site collection. They check how portal entry maps users to roles and that sign-out blocks
 * protected pages. They check that a password change verifies the old password and that the new
 * one then signs in. They also check that menus, help text and the chosen theme follow the
 * signed-in user's role.
 */
using System.Collections.Generic;
using Xunit;

namespace KPI.Tests
{
    [Collection("site")]
    public class CoreTests
    {
        private readonly SiteFixture _Site;

        public CoreTests(SiteFixture site)
        {
            _Site = site;
        }

        [Fact]
        public void PortalEntrySignsInDocumentReceiversAsUnitAdministratorsAndOthersAsVisitors()
        {
            // Per the test name, unit2 is a document receiver, so it lands on Index with the
            // create link and its unit's name.
            using (KpiClient client = SignInTests.Portal(_Site, "unit2"))
            {
                Assert.EndsWith("/Index.aspx", client.Url);
                Assert.Contains("CreateKPI.aspx", client.Html);
                Assert.Contains("单位: 市财政局", client.Html);
            }
            // visitor2 must be kept out of unit pages, and directpage must refuse both an unknown
            // and a missing username.
            using (KpiClient client = SignInTests.Portal(_Site, "visitor2"))
            {
                Assert.DoesNotContain("CreateKPI.aspx", client.Html);
                Assert.DoesNotContain("MailInbox.aspx", client.Html);
                client.Get("KPIList.aspx");
                Assert.EndsWith("/NoPermission.aspx", client.Url);
                Assert.StartsWith("用户验证失败.", client.Get("directpage.aspx?username=nobody"));
                Assert.StartsWith("用户验证失败.", client.Get("directpage.aspx"));
            }
        }

        [Fact]
        public void SignOutReturnsToLoginAndProtectedPagesThenRedirect()
        {
            using (KpiClient client = SignInTests.SignIn(_Site, "admin", "admin123"))
            {
                // Sign-out is a postback whose event target is the master page's logout link; no
                // form fields are needed.
                client.PostBack(null, eventTarget: "ctl00$lbtnLogout");
                Assert.EndsWith("/Login.aspx", client.Url);
                client.Get("Index.aspx");
                Assert.EndsWith("/Login.aspx", client.Url);
            }
        }

        // A Chinese password signs in and one of other Chinese characters does not; a change posted after the sign-in is gone goes to Login
        [Fact]
        public void PasswordChangeChecksTheOldPasswordAndTheNewOneSignsIn()
        {
            // super2 copies super's stored password, so it signs in with super123 and the test can
            // change its password without touching super.
            _Site.Sql("INSERT INTO `User` (UserName, Password, RoleName) SELECT 'super2', Password, 'supervisitors' FROM `User` WHERE UserName='super'");
            using (KpiClient client = SignInTests.SignIn(_Site, "super2", "super123"))
            {
                client.Get("PasswordReset.aspx");
                client.PostBack(Passwords("wrong", "新密码456"), "ctl00$MainContent$btnUpdate");
                Assert.Contains("showMessage('旧密码不对，请重试')", client.Html);
                client.PostBack(Passwords("super123", "新密码456"), "ctl00$MainContent$btnUpdate");
                Assert.Contains("showMessage('密码修改成功')", client.Html);
                // Dropping the session cookie ends the sign-in, so the next postback must redirect
                // to Login instead of changing the password.
                client.DropSessionCookie();
                client.PostBack(Passwords("新密码456", "neu789"), "ctl00$MainContent$btnUpdate");
                Assert.EndsWith("/Login.aspx", client.Url);
            }
            using (KpiClient client = SignInTests.SignIn(_Site, "super2", "旧口令456"))
            {
                Assert.Contains("showError('密码不正确')", client.Html);
            }
            using (KpiClient client = SignInTests.SignIn(_Site, "super2", "新密码456"))
            {
                Assert.EndsWith("/Index.aspx", client.Url);
            }
            // The test only checks that a portal unit user's request for PasswordReset ends on
            // another page.
            using (KpiClient client = SignInTests.Portal(_Site, "unit2"))
            {
                client.Get("PasswordReset.aspx");
                Assert.DoesNotContain("PasswordReset.aspx", client.Url);
            }
        }

        /// <summary>
        /// Fills the old, new and confirmation boxes with the same new value twice, so only the
        /// old-password check can fail.
        /// </summary>
        private static Dictionary<string, string> Passwords(string old, string changed)
        {
            return new Dictionary<string, string>
            {
                { "ctl00$MainContent$txtPwdOld", old },
                { "ctl00$MainContent$txtPwd", changed },
                { "ctl00$MainContent$txtPwdRe", changed }
            };
        }

        [Fact]
        public void MenuHelpAndThemeFollowTheUser()
        {
            using (KpiClient client = SignInTests.SignIn(_Site, "admin", "admin123"))
            {
                Assert.Contains("KPIProgressData.aspx", client.Html);
                Assert.DoesNotContain("CreateKPI.aspx", client.Html);
                Assert.Contains("App_Themes/Default/Default.css", client.Html);
                // Choosing Green posts back with the dropdown as event target; the later Help
                // request shows that the theme is kept across pages.
                client.PostBack(new Dictionary<string, string> { { "ctl00$ThemeSelect1$ddlTheme", "Green" } }, eventTarget: "ctl00$ThemeSelect1$ddlTheme");
                Assert.Contains("App_Themes/Green/Green.css", client.Get("Help.aspx"));
                // Help shows only the section for the signed-in role, here the administrator's.
                Assert.Contains("<h3>管理员</h3>", client.Html);
                Assert.DoesNotContain("<h3>单位管理员</h3>", client.Html);
            }
            using (KpiClient client = SignInTests.SignIn(_Site, "super", "super123"))
            {
                Assert.DoesNotContain("MailInbox.aspx", client.Html);
                Assert.Contains("<h3>督查用户和浏览用户</h3>", client.Get("Help.aspx"));
            }
        }
    }
}
