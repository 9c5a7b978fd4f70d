/*
 * Static helpers for pages and controls: they read trimmed query-string values, build head tags
 * with application-rooted URLs, name the current quarter, strip HTML tags, and post an in-site
 * mail to every administrator. Each one reads HttpContext.Current or KPISiteContext.Current, so it
 * only works while a request is being handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using DataAccess;
using DataAccess.Models;
using DataAccess.Repository;

namespace KPI
{
    /// <summary>
    /// 站点通用方法
    /// </summary>
    public static class CommonHelper
    {
        public static string QueryString(string name)
        {
            // A missing parameter gives an empty string, never null.
            return (HttpContext.Current.Request.QueryString[name] ?? string.Empty).Trim();
        }

        /// <summary>
        /// 查询字符串中的整数, 没有或不是数字时为0
        /// </summary>
        public static int QueryStringInt(string name)
        {
            int value;
            // For example, " 12 " is trimmed and gives 12, while "abc" or a missing parameter
            // gives 0.
            return int.TryParse(QueryString(name), out value) ? value : 0;
        }

        public static string ReferenceSiteIcon(string iconName)
        {
            return "<link rel=\"shortcut icon\" href=\"" + VirtualPathUtility.ToAbsolute("~/" + iconName) + "\" />";
        }

        public static string ReferenceScript(string scriptName)
        {
            return "<script type=\"text/javascript\" src=\"" + VirtualPathUtility.ToAbsolute("~/Scripts/" + scriptName) + "\"></script>";
        }

        /// <summary>
        /// 当前的季度: 一季度, 二季度, 三季度或四季度
        /// </summary>
        public static string GetSeason()
        {
            // Months 1-3 give index 0 and months 4-6 give index 1, so August gives (8-1)/3 = 2,
            // which is 三季度.
            return new[] { "一季度", "二季度", "三季度", "四季度" }[(DateTime.Now.Month - 1) / 3];
        }

        public static string HtmlStripTags(string html)
        {
            return DataAccess.CommonHelper.ClearHtmlCode(html);
        }

        /// <summary>
        /// 以当前用户的名义给所有管理员发送站内邮件, 附上链接
        /// </summary>
        public static void MessegeToAdmin(string message, string url)
        {
            List<string> admins;
            using (KPIDbContext context = new KPIDbContext())
            {
                // The administrators' names are loaded before the context is disposed, and each
                // one becomes a receiver of the same mail.
                admins = context.User.Where(u => u.RoleName == "administrators").Select(u => u.UserName).ToList();
            }
            // With no administrator, no mail is created.
            if (admins.Count == 0)
            {
                return;
            }
            // The subject is the raw message, and the content is HTML with the message and the URL
            // encoded. The sender is read from CurrentUser, so a logged-in user is needed here.
            DataAccess.Models.MailMessage mail = new DataAccess.Models.MailMessage
            {
                MailSubject = message,
                MailContent = HttpUtility.HtmlEncode(message) + "<br /><a href=\"" + HttpUtility.HtmlAttributeEncode(url) + "\">" + HttpUtility.HtmlEncode(url) + "</a>",
                MailFrom = KPISiteContext.Current.CurrentUser.UserName,
                MailSendTime = DateTime.Now,
                ListMailReciever = admins.Select(a => new MailReciever { Reciever = a }).ToList()
            };
            using (MailRepository repository = new MailRepository())
            {
                repository.CreateMail(mail);
            }
        }
    }
}
