/*
 * Renders a two-level navigation of groups: one repeater item per group category, each holding a
 * nested repeater of links to that category's groups. The full group list is kept in the
 * application cache under "allgroups", loaded through a repository only on a cache miss and shared
 * by all requests. The current group comes from the groupid query-string value; its link is
 * disabled, and categories other than its own are collapsed. Links point at NavPage, which the
 * host must set before data binding, with the group ID appended as a query parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess.Repository;
using DataAccess.Models;

namespace KPI.Controls
{
    public partial class GroupNav : System.Web.UI.UserControl
    {
        /// <summary>
        /// Created only when the cache has to be filled, and disposed in Page_Unload.
        /// </summary>
        private IGroupRepository _GroupRepository;
        /// <summary>
        /// Per-request reference to the cached list, set by ListGroups on its first read so later
        /// reads skip the cache lookup.
        /// </summary>
        private List<Group> _listGroups;
        /// <summary>
        /// Memo for CurrentGroup; it stays null while no group matches, so each read searches
        /// again.
        /// </summary>
        private Group _CurrentGroup;

        public int CurrentGroupID
        {
            get
            {
                // Read from the query string on every access; the checks below treat 0 or less as
                // no current group.
                return CommonHelper.QueryStringInt("groupid");
            }
        }

        public Group CurrentGroup
        {
            get
            {
                if (_CurrentGroup == null)
                {
                    // The search runs only when groups exist and the ID is positive; otherwise
                    // CurrentGroup stays null, and every category then renders expanded.
                    if (this.ListGroups != null && this.ListGroups.Count > 0 && this.CurrentGroupID>0)
                    {
                        _CurrentGroup = this.ListGroups.FirstOrDefault(g => g.GroupID == CurrentGroupID);
                    }
                }
                return _CurrentGroup;
            }
 
        }

        public List<Group> ListGroups
        {
            get
            {
                if (_listGroups == null)
                {
                    if (Cache["allgroups"] == null)
                    {
                        // The 4-hour TimeSpan is a sliding expiration, so the list stays cached
                        // while it keeps being read within 4 hours. GetGroups, which creates the
                        // repository, runs only on a miss.
                        Cache.Add("allgroups",this.GetGroups(),null,System.Web.Caching.Cache.NoAbsoluteExpiration,new TimeSpan(4,0,0),System.Web.Caching.CacheItemPriority.Normal,null);
                    }
                    // The list is read back from the cache rather than taken from GetGroups
                    // directly, so every request shares the one cached instance.
                    _listGroups = Cache["allgroups"] as List<Group>;
                }
                return _listGroups; 
            }
        }
        public string NavPage { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Binding happens only on the first request; on postbacks the repeaters rebuild
                // their items from view state.
                BindGroupCategory();
            }
        }

        protected void rptGroupCategory_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            GroupCategory gc = e.Item.DataItem as GroupCategory;
            if (gc != null)
            {
                Label lblgc = e.Item.FindControl("lblGroupCategory") as Label;
                Repeater rptGroup = e.Item.FindControl("rptGroup") as Repeater;
                HtmlGenericControl divWrapper = e.Item.FindControl("groupCategory") as HtmlGenericControl;
                HtmlGenericControl divGroups = e.Item.FindControl("groupsInCategory") as HtmlGenericControl;

                lblgc.Text = HttpUtility.HtmlEncode(gc.GroupCategoryName);
                // Each category item owns its own inner repeater, so the handler is attached once
                // per repeater, before DataBind raises it.
                rptGroup.ItemDataBound += new RepeaterItemEventHandler(rptGroup_ItemDataBound);
                rptGroup.DataSource = this.GetGroupByCategory(gc.GroupCategoryID);
                rptGroup.DataBind();
                // A category is hidden only when a current group is known and lies in another
                // category. For example, with groupid=7 in category 2, category 3's groups get
                // display:none while category 2 stays open; with no current group, every category
                // stays open.
                if (this.CurrentGroup != null && this.CurrentGroup.GroupCategoryID != gc.GroupCategoryID)
                {
                    divWrapper.Attributes.Add("class", "groupcategory");
                    divGroups.Style.Add("display", "none");
                }
                else 
                {
                    divWrapper.Attributes.Add("class", "groupcategory collapsedgroup");
                }
            }
        }

        protected void rptGroup_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            Group g = e.Item.DataItem as Group;
            if (g != null)
            {
                HyperLink hl = e.Item.FindControl("hlGroup") as HyperLink;
                hl.Text = HttpUtility.HtmlEncode(g.GroupDispName);
                // NavPage must be non-null. The parameter is joined with & when NavPage already
                // has a query string, so "Report.aspx?y=1" becomes "Report.aspx?y=1&groupid=5",
                // and with ? otherwise.
                if (this.NavPage.Contains("?"))
                {
                    hl.NavigateUrl = this.NavPage + "&groupid=" + g.GroupID.ToString();
                }
                else
                {
                    hl.NavigateUrl = this.NavPage + "?groupid=" + g.GroupID.ToString();
                }
                // The link for the group being viewed is disabled and given the disable class.
                if (g.GroupID == this.CurrentGroupID)
                {
                    hl.Enabled = false;
                    hl.CssClass = "disable";
                }
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            // A repository exists only if GetGroups ran during this request; a cache hit leaves it
            // null.
            if (_GroupRepository != null)
            {
                _GroupRepository.Dispose();
            }
        }

        /// <summary>
        /// Returns null when categoryID is not positive or no groups are loaded, and the inner
        /// repeater then renders no items.
        /// </summary>
        private List<Group> GetGroupByCategory(int categoryID)
        {
            List<Group> listGroups = null;
            IEnumerable<Group> groups;
            if (categoryID > 0 && this.ListGroups != null && this.ListGroups.Count>0)
            {
                groups = this.ListGroups.Where(g => g.GroupCategoryID == categoryID);
                if (groups != null)
                {
                    listGroups = groups.ToList();
                }
            }

            return listGroups;
        }
        private void BindGroupCategory()
        {
            if (this.ListGroups != null && this.ListGroups.Count > 0)
            {
                List<GroupCategory> gcs = new List<GroupCategory>();
                foreach (var item in this.ListGroups)
                {
                    // Categories are collected in order of first appearance. Groups without a
                    // category are skipped, and so is any category ID already added, so each
                    // category is bound once.
                    if (item.TheGroupCategory != null && gcs.Count(gc => gc.GroupCategoryID == item.TheGroupCategory.GroupCategoryID) == 0)
                    {
                        gcs.Add(item.TheGroupCategory);
                    }
                }
                if (gcs != null)
                {
                    rptGroupCategory.DataSource = gcs;
                    rptGroupCategory.DataBind();
                }
            }
        }
        private List<Group> GetGroups()
        {
            // Created lazily, so only a cache miss opens a repository for Page_Unload to dispose.
            if (_GroupRepository == null)
            {
                _GroupRepository = new GroupRepository();
            }
            return _GroupRepository.GetAllGroups();
        }
    }
}
