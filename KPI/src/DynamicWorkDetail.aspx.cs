/*
 * Shows one work news item chosen by the wnid query value. On the first load it reads the item
 * through the repository field and fills the title, the add time and the content panel. It shows
 * the edit button only to users whose role is exactly "administrators". The return and edit
 * buttons only redirect: back to the list, or to the edit page for the same item.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using DataAccess.Repository.Interface;
using DataAccess.Repository;

namespace KPI
{
    public partial class DynamicWorkDetail : BasePage
    {
        public int wnid
        {
            get
            {
                return CommonHelper.QueryStringInt("wnid");
            }
        }

        private IDynamicWorkRepository idwr = new DynamicWorkRepository();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                DataAccess.Models.LoginUserInfo user = KPISiteContext.Current.CurrentUser;
                if (user != null && user.RoleName=="administrators")
                {
                    btnEdit.Visible = true; 
                }
                DataAccess.Models.WorkNews workNews = idwr.GetDetailWorkNews(wnid);
                if (workNews != null)
                {
                    lbTitle.Text = workNews.WorkNewsTitle;
                    LbAddtime.Text = workNews.WorkNewsAddTime.Value.ToString("yyyy-MM-dd HH:mm");
                    PanelDetail.InnerHtml = workNews.WorkNewsContent;
                }
            }

        }

        protected void btnReturn_Click(object sender, EventArgs e)
        {
          
            Response.Redirect("~/DynamicWorksList.aspx");
        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            // The edit page receives the same id under the query key "id", not "wnid".
            Response.Redirect("~/AddDynamicWork.aspx?id=" + wnid);
        }
    }
}
