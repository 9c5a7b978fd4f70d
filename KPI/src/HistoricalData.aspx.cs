/*
 * Shows KPIs per group for a chosen past year, with copying and the context menu disabled for most
 * viewers. The year and an optional group ID come from the query string. With a group ID only that
 * group is bound; otherwise the page binds whatever list the repository returns for the year. Each
 * repeater row hands the year and its group to a nested KPI control. Binding runs in PreRender,
 * after control events, and changing the year transfers to the same page with the new year and the
 * current group.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DataAccess.Models;
using DataAccess.Repository;

namespace KPI
{
    public partial class HistoricalData : BasePage
    {
        IGroupRepository _GroupRepository;
        public int TheGroupID
        {
            get
            {
                return CommonHelper.QueryStringInt("groupid");
            }
        }
        /// <summary>
        /// Zero when no user is logged in.
        /// </summary>
        public int CurrentUserGroupID
        {
            get
            {
                int groupID = 0;
                if (this.TheCurrentLoginUser != null)
                {
                    groupID = this.TheCurrentLoginUser.DeptID;
                }
                return groupID;
            }
        }
        public int TheYear
        {
            get
            {
                return CommonHelper.QueryStringInt("y");
            }
        }
        protected void Page_Init(object sender, EventArgs e)
        {
            // Redirect ends the response, so the role check below runs only when a user is
            // present.
            if (this.TheCurrentLoginUser == null)
            {
                this.Response.Redirect("~/Login.aspx");
            }
            // Visitors are refused entirely; every other role may view.
            if (TheCurrentLoginUser.RoleName.Equals("visitors"))
            {
                this.Response.Redirect("~/NoPermission.aspx");
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.BindYear();
                // Links from the group navigation carry the current year in the query string.
                this.groupNav.NavPage = "~/HistoricalData.aspx?y=" + TheYear.ToString();
                // Copying and the context menu stay enabled only for administrators and for a unit
                // administrator viewing their own group. Example: a unit administrator of group 5
                // on groupid=7 gets them disabled.
                if (!TheCurrentLoginUser.RoleName.Equals("administrators") && !(TheCurrentLoginUser.RoleName.Equals("unitadministrators") && TheCurrentLoginUser.DeptID == TheGroupID))
                {
                    this.DisableCopyAndContextMenu();
                }
            }
        }
        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Server.Transfer runs the page again on the server with the new query string, so the
            // browser's address bar keeps the old URL.
            this.Server.Transfer("~/HistoricalData.aspx?y=" + ddlYear.SelectedValue + "&groupid=" + this.TheGroupID.ToString());
        }
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Binding in PreRender instead of Load means it runs on every request, postbacks
            // included, after the event handlers.
            BindData();
        }
        protected void rptGroupKPIs_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            Group theGroup = e.Item.DataItem as Group;
            if (theGroup != null)
            {
                // The nested control gets the year before the group; it is expected inside every
                // data row of the repeater template.
                Controls.TheGroupKPIs theGroupKPIs = e.Item.FindControl("theGroupKPIs1") as Controls.TheGroupKPIs;
                theGroupKPIs.TheYear = TheYear;
                theGroupKPIs.TheGroup = theGroup;
            }
        }
        protected void Page_Unload(object sender, EventArgs e)
        {
            if (_GroupRepository != null)
            {
                _GroupRepository.Dispose();
            }
        }
        /// <summary>
        /// Fills the list only while it is empty. After a placeholder with value 0, the years run
        /// from 2012 up to but not including the current year, so with current year N the choices
        /// are 2012 to N-1. A y outside that range selects nothing, leaving the placeholder shown.
        /// </summary>
        private void BindYear()
        {
            if (this.ddlYear.Items == null || this.ddlYear.Items.Count == 0)
            {
                this.ddlYear.Items.Add(new ListItem("请选择年份", "0"));
                int year = DateTime.Now.Year;
                for (int i = 2012; i < year; i++)
                {
                    ListItem item = new ListItem(i.ToString(), i.ToString());
                    if (this.TheYear == i)
                    {
                        item.Selected = true;
                    }
                    this.ddlYear.Items.Add(item);
                }
            }
        }
        private void BindData()
        {
            if (_GroupRepository == null)
            {
                _GroupRepository = new GroupRepository();
            }
            List<Group> listGrp = null;
            // A group ID that matches nothing binds an empty list and so renders no rows.
            if (TheGroupID > 0)
            {
                listGrp = new List<Group>();
                Group theGroup = _GroupRepository.GetTheGroup(TheGroupID);
                if (theGroup != null)
                {
                    listGrp.Add(theGroup);
                }
            }
            else
            {
                listGrp = _GroupRepository.GetAllGroupWithKPIs(TheYear);
            }
            this.rptGroupKPIs.DataSource = listGrp;
            this.rptGroupKPIs.DataBind();            
        }
    }
}
