/*
 * Offers each subfolder of App_Themes as a theme in a drop-down and preselects the current theme.
 * When the user picks another one, it stores the choice in a cookie and reloads the same URL.
 */
using System;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls;

namespace KPI.Controls
{
    /// <summary>
    /// 主题选择: 列出App_Themes下的主题, 选择后保存并重新打开当前页
    /// </summary>
    public partial class ThemeSelect : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The list is filled only on the first load; on postbacks view state keeps the
                // items.
                ddlTheme.DataSource = Directory.GetDirectories(Server.MapPath("~/App_Themes")).Select(Path.GetFileName).OrderBy(t => t).ToList();
                ddlTheme.DataBind();
                ListItem current = ddlTheme.Items.FindByValue(KPISiteContext.Current.AppTheme);
                if (current != null)
                {
                    current.Selected = true;
                }
            }
        }

        protected void ddlTheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            KPISiteContext.Current.AppTheme = ddlTheme.SelectedValue;
            // The new cookie goes out with the redirect response, so the theme counts from the
            // next request.
            Response.Redirect(Request.RawUrl);
        }
    }
}
