/*
 * Gives tests two ways into the site as a signed-in KpiClient: posting Login.aspx's form, or a
 * portal entry by user name on directpage.aspx. The other test classes call these helpers, and the
 * tests here check sign-in results, refusals and how auto login behaves against the session
 * cookie.
 */
using System.Collections.Generic;
using Xunit;

namespace KPI.Tests
{
    [Collection("site")]
    public class SignInTests
    {
        private readonly SiteFixture _Site;

        public SignInTests(SiteFixture site)
        {
            _Site = site;
        }

        /// <summary>
        /// Loads the login page first so the postback carries its hidden fields; the returned
        /// client keeps the cookies and the resulting page, and the caller owns and disposes it.
        /// </summary>
        public static KpiClient SignIn(SiteFixture site, string userName, string password, bool autoLogin = false)
        {
            KpiClient client = new KpiClient(site);
            client.Get("Login.aspx");
            Dictionary<string, string> fields = new Dictionary<string, string>
            {
                { "ctl00$MainContent$txtUserName", userName },
                { "ctl00$MainContent$txtPwd", password }
            };
            if (autoLogin)
            {
                // A ticked checkbox posts "on"; leaving it out is an unticked box.
                fields["ctl00$MainContent$chbAutoLogin"] = "on";
            }
            client.PostBack(fields, "ctl00$MainContent$btnLogin");
            return client;
        }

        /// <summary>
        /// Enters from the portal as its user (unitadministrators or visitors).
        /// </summary>
        public static KpiClient Portal(SiteFixture site, string userName)
        {
            KpiClient client = new KpiClient(site);
            // No password is sent: the user name in the query alone signs the client in.
            client.Get("directpage.aspx?username=" + userName);
            return client;
        }

        [Fact]
        public void SignInRecordsTheLoginAndWrongPasswordOrNameIsRefused()
        {
            using (KpiClient client = SignIn(_Site, "super", "super123"))
            {
                Assert.EndsWith("/Index.aspx", client.Url);
                Assert.Contains("当前用户: super", client.Html);
                // The site sees the loopback address because BaseUrl is 127.0.0.1.
                Assert.Equal("127.0.0.1", _Site.Sql("SELECT LastLoginIP FROM `User` WHERE UserName='super'"));
            }
            using (KpiClient client = SignIn(_Site, "super", "wrong"))
            {
                Assert.Contains("showError('密码不正确')", client.Html);
            }
            using (KpiClient client = SignIn(_Site, "nobody", "wrong"))
            {
                Assert.Contains("showError('用户名不存在')", client.Html);
            }
        }

        [Fact] // Auto login outlives the session, until a sign-in without it (here a portal entry) drops it
        public void AutoLoginOutlivesTheSessionUntilASignInWithoutIt()
        {
            using (KpiClient client = SignIn(_Site, "super", "super123", true))
            {
                // Only the session cookie goes, so the auto-login cookie alone must sign super
                // back in.
                client.DropSessionCookie();
                Assert.Contains("当前用户: super", client.Get("Index.aspx"));
                // A portal entry without auto login drops the auto-login sign-in, so losing the
                // session afterwards ends on the login page.
                client.Get("directpage.aspx?username=unit1");
                client.DropSessionCookie();
                client.Get("Index.aspx");
                Assert.EndsWith("/Login.aspx", client.Url);
            }
        }
    }
}
