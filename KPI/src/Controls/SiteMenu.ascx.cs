/*
 * Builds the site's top menu, for a logged-in user only, as nested div, span and anchor controls
 * read from an XML file at the application root. The parsed XmlDocument is cached with a file
 * dependency, so editing the file drops the entry, and it also has a four-hour sliding expiry.
 * Each child element of the root becomes a top-level item whose roles attribute is checked against
 * the user's role name. A top item the user may not open still shows but links to the
 * no-permission page, while child items the user may not open are left out. The item whose own URL
 * or child URL contains the current page name is marked active, and one item gets an unread mail
 * count appended.
 */
using System;
using System.Web;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Caching;
using System.Xml;
using DataAccess.Models;
using DataAccess.Repository;

namespace KPI.Controls
{
    public partial class SiteMenu : System.Web.UI.UserControl
    {
        public LoginUserInfo TheCurrentLoginUser
        {
            get
            {
                // Resolved from the site context on every access; it is null when nobody is logged
                // in.
                return KPISiteContext.Current.CurrentUser;
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Anonymous requests get an empty menu container.
            if (TheCurrentLoginUser != null)
            {
                BuildMenu();
            }
        }
        private XmlDocument GetMenuDoc()
        {
            XmlDocument xmlDoc = null;
            try
            {
                if (Cache["sitemenudoc"] == null)
                {
                    XmlDocument doc = new XmlDocument();
                    // Clearing the resolver stops the load from fetching external DTDs or entities
                    // referenced by the file.
                    doc.XmlResolver = null;
                    doc.Load(Server.MapPath("/") + "SiteMenu.xml");
                    // The dependency evicts the cached document as soon as the file changes, so
                    // edits show on the next request without a restart.
                    Cache.Add("sitemenudoc", doc, new CacheDependency(Server.MapPath("/") + "SiteMenu.xml"),
                        Cache.NoAbsoluteExpiration, new TimeSpan(4, 0, 0), CacheItemPriority.Normal, null);
                }
                xmlDoc = Cache["sitemenudoc"] as XmlDocument;
            }
            catch
            {
                throw;
            }
            return xmlDoc;
        }
        /// <summary>
        /// Matches the role name exactly and case-sensitively against a comma-separated list.
        /// Entries are not trimmed: in "a, b" the second entry is " b", so a user with role "b"
        /// fails. An empty or whitespace value on either side gives false. The "*" wildcard is
        /// handled by the callers, not here.
        /// </summary>
        private bool CheckUserRole(string userRole, string roles)
        {
            bool checkResult = false;
            if (!string.IsNullOrWhiteSpace(userRole) && !string.IsNullOrWhiteSpace(roles))
            {
                string[] arrRole = roles.Split(new char[] { ',' });
                foreach (var r in arrRole)
                {
                    if (r == userRole)
                    {
                        checkResult = true;
                        break;
                    }
                }
            }
            return checkResult;
        }
        private void BuildMenu()
        {
            XmlDocument doc = GetMenuDoc();
            try
            {
                // A document whose root has no children adds nothing to the container.
                if (doc.DocumentElement != null && doc.DocumentElement.HasChildNodes)
                {
                    System.Web.UI.HtmlControls.HtmlGenericControl menuHtml = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
                    menuHtml.Attributes.Add("class", "menubox");
                    foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                    {
                        // Every top-level and child element is expected to carry roles, url, title
                        // and description attributes. A missing one makes the indexer return null,
                        // and reading Value then throws.
                        string roles = node.Attributes["roles"].Value;
                        System.Web.UI.HtmlControls.HtmlGenericControl subMenuHtml = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
                        subMenuHtml.Attributes.Add("class", "menuitem");
                        System.Web.UI.HtmlControls.HtmlGenericControl spanSubMenuHtml = new System.Web.UI.HtmlControls.HtmlGenericControl("span");
                        // Active state depends only on URLs, not on permissions, so an item linked
                        // to the no-permission page can still be highlighted.
                        if (IsActiveMenu(node))
                        {
                            spanSubMenuHtml.Attributes.Add("class", "menuitembox activeitem");
                        }
                        else
                        {
                            spanSubMenuHtml.Attributes.Add("class", "menuitembox");
                        }
                        System.Web.UI.HtmlControls.HtmlAnchor aSubMenuHtml = new HtmlAnchor();
                        // Default link for a top item whose roles do not include the user's role;
                        // the item itself is still rendered.
                        string subMenuUrl = "~/NoPermission.aspx";
                        if (roles.Equals("*") || CheckUserRole(TheCurrentLoginUser.RoleName, roles))
                        {
                            subMenuUrl = node.Attributes["url"].Value;
                        }
                        string titleSubMenu = node.Attributes["title"].Value;
                        string descriptionSubMenu = node.Attributes["description"].Value;
                        aSubMenuHtml.InnerText = titleSubMenu;
                        // For the entry with exactly this title, the current user's unread count
                        // is appended, e.g. the title plus " (3)". A count of zero leaves the
                        // title unchanged.
                        if (titleSubMenu.Equals("邮件"))
                        {
                            int unReadMailCount = GetUnReadMailCount();
                            if (unReadMailCount > 0)
                            {
                                aSubMenuHtml.InnerText = aSubMenuHtml.InnerText + " (" + unReadMailCount.ToString() + ")";
                            }
                        }
                        // The href is set after the text so the permission fallback and the mail
                        // count are independent of each other.
                        aSubMenuHtml.HRef = subMenuUrl;
                        aSubMenuHtml.Title = descriptionSubMenu;
                        spanSubMenuHtml.Controls.Add(aSubMenuHtml);
                        subMenuHtml.Controls.Add(spanSubMenuHtml);
                        // Child elements become a submenu container, which is added even when the
                        // role filter leaves it empty.
                        if (node.HasChildNodes)
                        {
                            System.Web.UI.HtmlControls.HtmlGenericControl menuItemHtml = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
                            menuItemHtml.Attributes.Add("class", "submenucontainer");
                            foreach (XmlNode childNode in node.ChildNodes)
                            {
                                roles = childNode.Attributes["roles"].Value;
                                // Unlike top items, child items whose roles do not include the
                                // user's role are omitted entirely.
                                if (roles.Equals("*") || CheckUserRole(TheCurrentLoginUser.RoleName, roles))
                                {
                                    string url = childNode.Attributes["url"].Value;
                                    string title = childNode.Attributes["title"].Value;
                                    string description = childNode.Attributes["description"].Value;
                                    System.Web.UI.HtmlControls.HtmlGenericControl childMenuHtml = new System.Web.UI.HtmlControls.HtmlGenericControl("span");
                                    childMenuHtml.Attributes.Add("class", "menuitembox");
                                    System.Web.UI.HtmlControls.HtmlAnchor childMenuAnchorHtml = new System.Web.UI.HtmlControls.HtmlAnchor();
                                    // Child anchors use the title both as tooltip and as visible
                                    // text.
                                    childMenuAnchorHtml.Title = title;
                                    childMenuAnchorHtml.HRef = url;
                                    childMenuAnchorHtml.InnerText = title;
                                    childMenuHtml.Controls.Add(childMenuAnchorHtml);
                                    menuItemHtml.Controls.Add(childMenuHtml);
                                }
                            }
                            subMenuHtml.Controls.Add(menuItemHtml);
                        }
                        menuHtml.Controls.Add(subMenuHtml);
                    }
                    // menucontainer is declared in the control's markup; the whole menu is
                    // attached to it in one step.
                    this.menucontainer.Controls.Add(menuHtml);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Opens and disposes a repository on each call and returns 0 when no user is logged in.
        /// </summary>
        private int GetUnReadMailCount()
        {
            int unReadMailCount = 0;
            if (TheCurrentLoginUser != null)
            {
                using (MailRepository mailRepository = new MailRepository())
                {
                    unReadMailCount = mailRepository.GetUnReadMailCount(TheCurrentLoginUser.UserName);
                }
            }
            return unReadMailCount;
        }

        /// <summary>
        /// An item is active when the current page name is a substring of its url attribute or of
        /// any child's url attribute. Example: on /kpi/KPIList.aspx the page is "KPIList.aspx", so
        /// an item with url "~/KPIList.aspx" matches.
        /// </summary>
        private bool IsActiveMenu(XmlNode node)
        {
            bool isActive = false;
            if (node != null)
            {
                string url = node.Attributes["url"].Value;
                string page = GetCurrentRequestPage();
                // An empty page name, as for a path ending in "/", is excluded explicitly, because
                // every string contains the empty string.
                if (page.Length > 0 && url.Contains(page))
                {
                    isActive = true;
                }
                // child menu
                if (node.HasChildNodes)
                {
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        string childnodeurl = childNode.Attributes["url"].Value;
                        if (page.Length > 0 && childnodeurl.Contains(page))
                        {
                            isActive = true;
                            break;
                        }
                    }
                }
            }
            return isActive;
        }
        /// <summary>
        /// Returns the last path segment: "/kpi/KPIList.aspx" gives "KPIList.aspx" and "/" gives an
        /// empty string. The query string is not part of AbsolutePath.
        /// </summary>
        private string GetCurrentRequestPage()
        {
            string page = string.Empty;
            if (Request.Url != null && !string.IsNullOrWhiteSpace(Request.Url.AbsolutePath))
            {
                string absPath = Request.Url.AbsolutePath;
                if (absPath.Contains("/"))
                {
                    string[] arr = absPath.Split(new char[] { '/' });
                    page = arr[arr.Length - 1];
                }
            }
            return page;
        }

    }
}
