/*
 * Home page listing groups with their KPIs. BindData fills a repeater with either the single group
 * named by the groupid query value or every group flagged for the home page. Each repeater item
 * hands its group and the current year to a TheGroupKPIs control. Copying and the context menu are
 * disabled except for administrators and unit administrators viewing their own group. The group
 * repository is created on demand and disposed when the page unloads.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DataAccess.Models;
using DataAccess.Repository;
using System.Collections.Generic;

namespace KPI
{
    public partial class Index : BasePage
    {
        private IGroupRepository _GroupRepository;
     

        /// <summary>
        /// 要呈现的KPI所属的部门，默认为0，表示没有指定，会展示所有的部门的KPI
        /// </summary>
        public int TheGroupID
        {
            get
            {
                return CommonHelper.QueryStringInt("groupid");
            }
        }


        public int CurrentUserGroupID
        {
            get
            {
                int groupID = 0;
                if (TheCurrentLoginUser != null)
                {
                    groupID = TheCurrentLoginUser.DeptID;
                }
                return groupID;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding runs on every request, postbacks included, so the repeater is rebuilt each
            // time.
            this.BindData();

            // Example: a unit administrator with DeptID 3 keeps copying enabled on ?groupid=3, but
            // on ?groupid=5 or with no groupid (read as 0) it is disabled.
            if (!(TheCurrentLoginUser != null
                && (TheCurrentLoginUser.RoleName.Equals("administrators")
                || (TheCurrentLoginUser.RoleName.Equals("unitadministrators")
                && TheCurrentLoginUser.DeptID == TheGroupID))))
            {
                DisableCopyAndContextMenu();
            }
        }

        protected void rptGroupKPIs_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            DataAccess.Models.Group group = e.Item.DataItem as DataAccess.Models.Group;
            if (group != null)
            {
                KPI.Controls.TheGroupKPIs theGroupKPIs = e.Item.FindControl("theGroupKPIs1") as KPI.Controls.TheGroupKPIs;
                theGroupKPIs.TheYear = System.DateTime.Now.Year;
                theGroupKPIs.TheGroup = group;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            if (_GroupRepository != null)
            {
                _GroupRepository.Dispose();
            }
        }

        private void BindData()
        {
            if (_GroupRepository == null)
            {
                _GroupRepository = new GroupRepository();
            }

            List<Group> DataSource = null;

            // An unknown groupid yields an empty list rather than falling back to all groups.
            if (TheGroupID > 0)
            {
                DataSource = new List<Group>();
                Group theGroup = _GroupRepository.GetTheGroup(TheGroupID);

                if (theGroup != null)
                {
                    DataSource.Add(theGroup);
                }
            }
            else
            {
                DataSource = _GroupRepository.GetShowOnHomeGroupWithKPIs();
            }

            rptGroupKPIs.DataSource = DataSource;
            rptGroupKPIs.DataBind();
        }
    }
}
