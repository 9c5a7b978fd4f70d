/*
 * Shows one role-specific help section for the logged-in user: unit administrators,
 * administrators, or visitors and supervisitors, who share one section. Other roles and anonymous
 * users get no section switched on here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace KPI
{
    public partial class Help : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (TheCurrentLoginUser != null)
            {
                if (TheCurrentLoginUser.RoleName.Equals("unitadministrators"))
                {
                    contentforunitadministrator.Visible = true;
                }
                else if (TheCurrentLoginUser.RoleName.Equals("administrators"))
                {
                    contentforadministrator.Visible = true;
                }
                else if (TheCurrentLoginUser.RoleName.Equals("visitors")
                        || TheCurrentLoginUser.RoleName.Equals("supervisitors"))
                {
                    contentforvisitors.Visible = true;
                }
            }
        }
    }
}
