/*
 * Lists KPIs grouped by department for the current year. Page_Init admits only logged-in users
 * outside the visitors role. On a first request with no groupid, it transfers to the list for the
 * user's own department. Page_Load then binds a repeater either to the single group named by
 * groupid or to every group with KPIs this year. Each repeater item hands its group and the
 * current year to an embedded TheGroupKPIs control. The group repository is created on first use
 * in BindData and disposed in Page_Unload.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess.Repository;
using DataAccess.Models;

namespace KPI {
    public partial class KPIList : BasePage {
        private IGroupRepository _GroupRepository;

        /// <summary>
        /// Page_Init and BindData both treat a value of 0 as "no group chosen".
        /// </summary>
        public int TheGroupID {
            get {
                return CommonHelper.QueryStringInt("groupid");
            }
        }
        /// <summary>
        /// Falls back to 0 when nobody is logged in, so Page_Init's transfer condition cannot hold
        /// for an anonymous request.
        /// </summary>
        public int CurrentUserGroupID {
            get {
                int groupid = 0;
                if (TheCurrentLoginUser != null) {
                    groupid = TheCurrentLoginUser.DeptID;
                }
                return groupid;
            }
        }

        #region Init And Load events
        protected void Page_Init(object sender, EventArgs e) {
            // 需要登录才能操作.
            if (TheCurrentLoginUser == null) {
                Response.Redirect("~/Login.aspx");
            }
            // visitors角色的用户无权操作.
            if (TheCurrentLoginUser.RoleName.Equals("visitors")) {
                Response.Redirect("~/NoPermission.aspx");
            }
            if (!IsPostBack) {
                // 如果没有提供groupid，trasfer到显示当前用户部门下面的kpi列表.
                if (this.TheGroupID == 0 && this.CurrentUserGroupID > 0) {
                    // Server.Transfer ends this page's processing, so the unfiltered request never
                    // reaches Page_Load or binds any data.
                    Server.Transfer("~/KPIList.aspx?groupid=" + this.CurrentUserGroupID.ToString());
                }
            }
        }
        protected void Page_Load(object sender, EventArgs e) {
            this.BindData();

            groupnavpanel.Visible = (this.TheCurrentLoginUser != null) && this.TheCurrentLoginUser.RoleName.Equals("administrators");
            // 不属于administrators并且不属于unitadministrators或虽是unitadministrators但属于自己单位,使得无法拷贝和使用浏览器右击功能.
            if (!this.TheCurrentLoginUser.RoleName.Equals("administrators")
                && (!this.TheCurrentLoginUser.RoleName.Equals("unitadministrators")
                || this.TheCurrentLoginUser.DeptID != this.TheGroupID)) {
                // 禁用右键菜单.
                DisableCopyAndContextMenu();
            }
        }
        protected void rptGroupKPIs_ItemDataBound(object sender, RepeaterItemEventArgs e) {
            Group theGroup = e.Item.DataItem as Group;
            if (theGroup != null) {
                Controls.TheGroupKPIs theGroupKPIs = e.Item.FindControl("theGroupKPIs1") as KPI.Controls.TheGroupKPIs;
                // Each item gets the current year, the same year BindData uses for the all-groups
                // query.
                theGroupKPIs.TheYear = DateTime.Now.Year;
                theGroupKPIs.TheGroup = theGroup;
            }
        }
        protected void Page_Unload(object sender, EventArgs e) {
            if (_GroupRepository != null) {
                _GroupRepository.Dispose();
            }
        }
        #endregion
        #region 绑定数据
        private void BindData() {
            if (_GroupRepository == null) {
                _GroupRepository = new GroupRepository();
            }
            List<Group> listAllGroups = null;
            // With a group id the list holds at most that one group; an unknown id gives an empty
            // list and an empty repeater.
            if (this.TheGroupID > 0) {
                listAllGroups = new List<Group>();
                Group theGroup = _GroupRepository.GetTheGroup(this.TheGroupID);
                if (theGroup != null) {
                    listAllGroups.Add(theGroup);
                }
            }
            else {
                listAllGroups = _GroupRepository.GetAllGroupWithKPIs(DateTime.Now.Year);
            }
            this.rptGroupKPIs.DataSource = listAllGroups;
            this.rptGroupKPIs.DataBind();
        }
        #endregion
    }
}
