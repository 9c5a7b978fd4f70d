/*
 * Wraps HttpContext.Current to hold the logged-in user, the chosen theme and the site root URL.
 * Current returns a new, stateless object each time, and all data lives in the session and in
 * cookies. The user is kept in the session. When LoginExpires is set, the user is also serialized
 * to JSON inside an encrypted forms-authentication ticket cookie, and the getter restores the
 * session from that cookie once the session has lost the user. The theme is a cookie that lasts a
 * year and is checked against the App_Themes folders each time it is read.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Security;
using DataAccess.Models;

namespace KPI
{
    /// <summary>
    /// 站点上下文: 当前登录用户(会话中保存, 自动登录时另存于加密的Cookie直到LoginExpires), 主题, 站点地址
    /// </summary>
    public class KPISiteContext
    {
        private const string UserKey = "KPICurrentUser";
        private const string ThemeKey = "KPITheme";
        private const string DefaultTheme = "Default";

        public static KPISiteContext Current
        {
            get { return new KPISiteContext(); }
        }

        private HttpContext Context
        {
            get { return HttpContext.Current; }
        }

        public LoginUserInfo CurrentUser
        {
            get
            {
                // The session can be null, and then only the cookie can supply the user.
                LoginUserInfo user = Context.Session == null ? null : Context.Session[UserKey] as LoginUserInfo;
                HttpCookie cookie = Context.Request.Cookies[UserKey];
                if (user == null && cookie != null && !string.IsNullOrEmpty(cookie.Value))
                {
                    try
                    {
                        // Decrypt throws on a malformed or altered value, and the catch turns any
                        // such failure into "no user".
                        FormsAuthenticationTicket ticket = FormsAuthentication.Decrypt(cookie.Value);
                        // The ticket expires at the LoginExpires set when it was created.
                        if (ticket != null && !ticket.Expired)
                        {
                            user = new JavaScriptSerializer().Deserialize<LoginUserInfo>(ticket.UserData);
                            if (Context.Session != null)
                            {
                                Context.Session[UserKey] = user;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        user = null;
                    }
                }
                return user;
            }
            set
            {
                // 没有LoginExpires(不自动登录)时删除Cookie, 以免会话结束后以之前自动登录的用户登录
                HttpCookie cookie = new HttpCookie(UserKey, string.Empty) { Expires = DateTime.Now.AddDays(-1), HttpOnly = true };
                if (value == null)
                {
                    // Unlike the getter, the setter needs a session to exist.
                    Context.Session.Remove(UserKey);
                }
                else
                {
                    Context.Session[UserKey] = value;
                    if (value.LoginExpires.HasValue)
                    {
                        // The ticket is persistent and lasts until LoginExpires, and the whole
                        // user object is carried as UserData.
                        FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(1, value.UserName, DateTime.Now, value.LoginExpires.Value,
                            true, new JavaScriptSerializer().Serialize(value));
                        cookie.Value = FormsAuthentication.Encrypt(ticket);
                        cookie.Expires = value.LoginExpires.Value;
                    }
                }
                Context.Response.Cookies.Add(cookie);
            }
        }

        /// <summary>
        /// 用户选择的主题(App_Themes下存在的主题), 没有选择时为默认主题
        /// </summary>
        public string AppTheme
        {
            get
            {
                HttpCookie cookie = Context.Request.Cookies[ThemeKey];
                string theme = cookie == null ? null : cookie.Value;
                // A blank name, or a name with no matching folder (for example, a deleted theme),
                // falls back to Default.
                if (string.IsNullOrWhiteSpace(theme) || !Directory.Exists(Context.Server.MapPath("~/App_Themes/" + theme)))
                {
                    theme = DefaultTheme;
                }
                return theme;
            }
            set
            {
                // The value is not checked here, because the getter validates it on each read.
                Context.Response.Cookies.Add(new HttpCookie(ThemeKey, value) { Expires = DateTime.Now.AddYears(1) });
            }
        }

        /// <summary>
        /// 站点根地址, 以"/"结尾
        /// </summary>
        public string RequestURL
        {
            get
            {
                // For an application at /kpi, this gives the scheme, host and port followed by
                // /kpi/. At the root, ApplicationPath is "/", and no second slash is added.
                string url = Context.Request.Url.GetLeftPart(UriPartial.Authority) + Context.Request.ApplicationPath;
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        public string UserHostAddress
        {
            get { return Context.Request.UserHostAddress; }
        }
    }
}
