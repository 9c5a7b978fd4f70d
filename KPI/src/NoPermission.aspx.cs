/*
 * Shows a no-permission message on the first load only, not on postbacks.
 */
using System;

namespace KPI
{
    public partial class NoPermission : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.ShowMessage("您无权限访问！", false);
            }
        }
    }
}
