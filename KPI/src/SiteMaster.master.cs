/*
 * Master page that loads the site icon and scripts, resolves the logged-in user from
 * KPISiteContext, shows the user's name and unit in the header and handles logout. When no user is
 * found, Page_PreRender sends the request to the login page, except on the login and direct pages
 * themselves.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DataAccess.Repository;
using DataAccess.Models;
namespace KPI
{
    public partial class SiteMaster : System.Web.UI.MasterPage
    {
        /// <summary>
        /// A content page may set this beforehand; otherwise it is filled from KPISiteContext.
        /// </summary>
        public  LoginUserInfo TheUser { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Set only on the first request; the literals keep their text through view state
                // on postbacks.
                licon.Text = CommonHelper.ReferenceSiteIcon("kpi.ico");
                lscript.Text = CommonHelper.ReferenceScript("jquery-1.10.1.min.js") + CommonHelper.ReferenceScript("kpi_common.js")+ CommonHelper.ReferenceScript("jquery-migrate-1.2.1.min.js");
                if (this.TheUser == null)
                {
                    this.TheUser = KPISiteContext.Current.CurrentUser;
                }
                
            }
        }
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Postbacks skip the lookup in Page_Load, so the user is resolved again here.
            if (this.TheUser == null)
            {
                this.TheUser = KPISiteContext.Current.CurrentUser;
            }
            if (this.TheUser == null)
            {
                lbtnLogout.Visible = false;
                lCurrentUser.Text = string.Empty;
                // Matching the lowercased full URL exempts login.aspx, so the login page does not
                // redirect to itself.
                if (!this.Page.Request.Url.ToString().ToLower().Contains("login.aspx") && !this.Page.Request.Url.ToString().ToLower().Contains("directpage.aspx"))
                {
                    this.Response.Redirect("~/Login.aspx");
                }
            }
            else
            {
                lbtnLogout.Visible = true;
                if (TheUser.RoleName.Equals("unitadministrators") || TheUser.RoleName.Equals("visitors"))
                {
                    // For these two roles, the logout link runs the client function logout_click()
                    // before posting back.
                    lbtnLogout.OnClientClick = "logout_click();";
                }
                lCurrentUser.Text = "当前用户: "+HttpUtility.HtmlEncode(TheUser.UserDisplayName);
                // The unit label stays empty when DeptName is blank.
                lCurrentGroup.Text =string.IsNullOrWhiteSpace(TheUser.DeptName)?string.Empty: "单位: " + HttpUtility.HtmlEncode(TheUser.DeptName);
                if (TheUser.RoleName.Equals("administrators") || TheUser.RoleName.Equals("supervisitors"))
                {
                    hlPwdReset.Visible = true;
                }
            }
        }
        protected void lbtnLogout_Click(object sender, EventArgs e)
        {
            // Clearing the context user means the next request finds no user and stays on the
            // login flow.
            KPISiteContext.Current.CurrentUser = null;
            this.Response.Redirect("~/Login.aspx");
        }

    }
}
