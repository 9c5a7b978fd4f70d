/*
 * Serves one form that both creates and edits a work news item, choosing the mode from the id
 * query value: above zero means edit, anything else means create. On first load it redirects
 * non-administrator users to the list and, when editing, fills the title, the content and a hidden
 * add-time field from the repository. Save builds a fresh WorkNews from the form, passes it to
 * EditWorkNews or CreateWorkNews, and then redirects to the detail page or the list. The page
 * title is set in PreRender so it matches the mode on every request, postbacks included.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess;
using DataAccess.Models;
using DataAccess.Repository.Interface;
using DataAccess.Repository;

namespace KPI
{
    public partial class AddDynamicWork : BasePage
    {
        protected int WorkNewID
        {
            get { return CommonHelper.QueryStringInt("id"); }
        }

        /// <summary>
        /// A single repository instance serves both the first-load lookup and the save for this
        /// page object.
        /// </summary>
        IDynamicWorkRepository idwr= new DynamicWorkRepository();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoginUserInfo TheCurrentLoginUser = KPISiteContext.Current.CurrentUser;
                // A logged-in user whose role is anything but administrators is redirected before
                // any data is loaded.
                if (null != TheCurrentLoginUser && TheCurrentLoginUser.RoleName != "administrators")
                {
                    Response.Redirect("~/DynamicWorksList.aspx");
                }

                if (WorkNewID > 0)
                {
                    btnReturn.Visible = true;
                    WorkNews theDW = idwr.GetDetailWorkNews(WorkNewID);
                    if (theDW != null)
                    {
                        // The add time is kept as text in the hidden field so that an edit keeps
                        // the original creation time; btnSave_Click parses it back using the same
                        // culture rules.
                        pdAddtime.Value = theDW.WorkNewsAddTime.Value.ToString();
                        WorkNewTitle.Text = theDW.WorkNewsTitle;
                        WorkNewContent.Text = theDW.WorkNewsContent;
                    }
                }
            }
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (WorkNewID > 0)
            {
                this.Title = "编辑工作动态";
                lTitle.Text = "编辑工作动态";
            }
            else
            {
                this.Title = "添加工作动态";
                lTitle.Text = "添加工作动态";
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            WorkNews theDW = new WorkNews();
            if ((WorkNewID > 0))
            {
                theDW.WorkNewsID = WorkNewID;
                // An edit replaces the whole record with form values, so the add time must come
                // from the hidden field written on first load. A value that cannot be parsed makes
                // Convert.ToDateTime throw a FormatException.
                theDW.WorkNewsAddTime = Convert.ToDateTime(pdAddtime.Value);
                theDW.WorkNewsModifyTime = System.DateTime.Now;
                theDW.WorkNewsTitle = WorkNewTitle.Text;
                theDW.WorkNewsContent = WorkNewContent.Text;
                idwr.EditWorkNews(theDW);
                Response.Redirect("~/DynamicWorkDetail.aspx?wnid=" + WorkNewID.ToString());
            }
            else
            {
                // A new item gets the current time as both its add time and its modify time.
                theDW.WorkNewsAddTime = System.DateTime.Now;
                theDW.WorkNewsModifyTime = System.DateTime.Now;
                theDW.WorkNewsTitle = WorkNewTitle.Text;
                theDW.WorkNewsContent = WorkNewContent.Text;
                idwr.CreateWorkNews(theDW);
                Response.Redirect("~/DynamicWorksList.aspx");
            }

        }
        protected void btnReturn_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/DynamicWorkDetail.aspx?wnid=" + WorkNewID.ToString());
        }
    }
}
