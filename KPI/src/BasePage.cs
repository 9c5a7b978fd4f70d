/*
 * Base class for the site's pages. It caches the logged-in user from KPISiteContext on first
 * access and applies the site theme before init. It also offers helpers that queue client scripts
 * and post notices to a latest-info feed. AddLatestInfo builds its link through GetKPIIndexUrl.
 * The script helpers call client functions such as showError, showMessage, disableCopy and
 * disableContextMenu.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DataAccess.Models;
using DataAccess.Repository;

namespace KPI
{
    public class BasePage : System.Web.UI.Page
    {
        /// <summary>
        /// Backing field for the lazy user lookup; a null result is not cached, so each access
        /// reads KPISiteContext again until a user is found.
        /// </summary>
        private LoginUserInfo _TheCurrentLoginUser;
        //用户此刻的登录用户实例
        public LoginUserInfo TheCurrentLoginUser
        {
            get
            {
                if (_TheCurrentLoginUser == null)
                {
                    _TheCurrentLoginUser = KPISiteContext.Current.CurrentUser;
                }
                return _TheCurrentLoginUser;
            }
        }

        /// <summary>
        /// 当前用户是否为邮件的发件人或收件人
        /// </summary>
        protected bool IsSenderOrReciever(MailMessage mail)
        {
            // MailRecievers is treated as a space-separated list of user names; null becomes an
            // empty string, so only the sender comparison can match, and both checks are exact and
            // case-sensitive.
            return mail.MailFrom.Equals(TheCurrentLoginUser.UserName)
                || (mail.MailRecievers ?? string.Empty).Split(' ').Contains(TheCurrentLoginUser.UserName);
        }

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
            // The theme must be set in PreInit, since ASP.NET rejects theme changes later in the
            // page lifecycle.
            Page.Theme = KPISiteContext.Current.AppTheme;
        }


        /// <summary>
        /// 显示消息,isError指定了消息是否属于错误消息,
        /// 如果是错误消息,则客户端的展示方式与非错误消息有所不同.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="isError"></param>
        public void ShowMessage(string msg, bool isError = false)
        {
            if (isError)
            {
                // A new GUID key on each call keeps every registration distinct, so several
                // messages queued in one request all run instead of collapsing into one.
                ClientScript.RegisterStartupScript(GetType(), System.Guid.NewGuid().ToString(),
                    "showError('" + msg + "');", true);
            }
            else
            {
                ClientScript.RegisterStartupScript(GetType(), System.Guid.NewGuid().ToString(),
                    "showMessage('" + msg + "');", true);
            }
        }


        public void AddLatestInfo(string msg, DataAccess.Models.KPI theKPI)
        {
            if (!string.IsNullOrWhiteSpace(msg) && theKPI != null)
            {
                using (GALROLIXLatestInfoRepository repository = new GALROLIXLatestInfoRepository())
                {
                    string TheUrl = GetKPIIndexUrl(theKPI.GroupID, theKPI.CreateUserName);
                    //信息Id,消息摘要,内容或连接地址,用户名,单位
                    try
                    {
                        repository.AddLatestInfo(System.Guid.NewGuid().ToString(), msg, TheUrl, theKPI.CreateUserName,
                                    "KPI管理平台");
                    }
                    catch
                    { 
                    
                    }
                }
            }
        }


        public string GetKPIIndexUrl(int groupID, string createUserName)
        {
            string kpiIndexUrl = string.Empty;
            // Returns an empty string when the group ID is not positive or the creator is blank,
            // e.g. groupID 0; the creator name is URL-encoded so spaces and non-ASCII names
            // survive in the query string.
            if (groupID > 0 && !string.IsNullOrWhiteSpace(createUserName))
            {
                kpiIndexUrl = KPISiteContext.Current.RequestURL + "KPIList.aspx?groupid=" + groupID.ToString() + "&username=" + HttpUtility.UrlEncode(createUserName);
            }
            return kpiIndexUrl;
        }

        /// <summary>
        /// 执行JS代码来禁用复制和右键菜单
        /// </summary>
        public void DisableCopyAndContextMenu()
        {
            ClientScript.RegisterStartupScript(GetType(), System.Guid.NewGuid().ToString(),
                "disableCopy();disableContextMenu();", true);
        }
    }
}
