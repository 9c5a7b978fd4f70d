/*
 * Renders groups under category headings. The group list is fetched once from the repository and
 * held in the ASP.NET cache under a shared key with a four-hour sliding expiry, then kept in a
 * field for the rest of the request. Page_Load derives the distinct categories from those groups
 * and binds them to the outer repeater. Each category row then binds a nested repeater with that
 * category's groups, and each group row carries the display name and a hidden group ID. A
 * repository created for the fetch is disposed in Page_Unload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DataAccess.Models;
using DataAccess.Repository;

namespace KPI.Controls
{
    public partial class GroupUsers : System.Web.UI.UserControl
    {
        /// <summary>
        /// Per-request copy of the cached list; it is null until ListGroups first runs.
        /// </summary>
        List<Group> _listGroups;
        /// <summary>
        /// Created only when GetGroups has to query, so on a cache hit it stays null and
        /// Page_Unload has nothing to dispose.
        /// </summary>
        IGroupRepository _GroupRepository;
        public List<Group> ListGroups
        {
            get
            {
                if (_listGroups == null)
                {
                    // The cache entry is shared by every request and user of the application and
                    // is filled only when missing. Because the four-hour window restarts on each
                    // read, later repository changes appear only once the entry has gone unread
                    // for four hours or is evicted.
                    if (Cache["allgroups"] == null)
                    {
                        Cache.Add("allgroups", GetGroups(), null, System.Web.Caching.Cache.NoAbsoluteExpiration, new TimeSpan(4, 0, 0), System.Web.Caching.CacheItemPriority.Normal, null);
                    }
                    // The value is read back through the cache instead of using GetGroups' result
                    // directly; the as cast yields null if the entry holds anything other than a
                    // List<Group>.
                    _listGroups = Cache["allgroups"] as List<Group>;
                }
                return _listGroups;
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            BindGroupCategory();
        }
        protected void rptGroupCategory_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items have no DataItem, so the null check skips them.
            GroupCategory gc = e.Item.DataItem as GroupCategory;
            if (gc != null)
            {
                Label lblGroupCategory = e.Item.FindControl("lblGroupCategory") as Label;
                Repeater rptGroup = e.Item.FindControl("rptGroup") as Repeater;
                lblGroupCategory.Text = gc.GroupCategoryName;
                // The handler is attached before DataBind so that each nested group row is filled
                // by rptGroup_ItemDataBound.
                rptGroup.ItemDataBound += new RepeaterItemEventHandler(rptGroup_ItemDataBound);
                // GetGroupByCategory returns null for a non-positive ID, and a repeater bound to
                // null renders no items.
                rptGroup.DataSource = GetGroupByCategory(gc.GroupCategoryID);
                rptGroup.DataBind();
            }
        }
        protected void rptGroup_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            Group theGroup = e.Item.DataItem as Group;
            if (theGroup != null)
            {
                Literal lGroupName = e.Item.FindControl("lGroupName") as Literal;
                HiddenField hfGroupID = e.Item.FindControl("hfGroupID") as HiddenField;
                lGroupName.Text = theGroup.GroupDispName;
                // The numeric ID goes into a hidden field so that it travels with the rendered
                // row.
                hfGroupID.Value = theGroup.GroupID.ToString();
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
        /// Filters the cached list by category ID. It returns null, not an empty list, when the ID
        /// is zero or negative or no groups are loaded, and it returns an empty list when nothing
        /// matches.
        /// </summary>
        private List<Group> GetGroupByCategory(int categoryID)
        {
            List<Group> listGroups = null;
            if (categoryID > 0 && this.ListGroups != null && this.ListGroups.Count > 0)
            {
                var groups = from g in this.ListGroups where g.GroupCategoryID == categoryID select g;
                if (groups != null)
                {
                    listGroups = groups.ToList<Group>();
                }
            }
            return listGroups;
        }
        /// <summary>
        /// Builds the category list from the groups themselves, keeping the first GroupCategory
        /// object seen for each ID in the order the groups appear. Groups without a category are
        /// left out. Example: groups in categories 3, 1, 3 give headings 3 then 1. With no groups,
        /// the outer repeater is not bound at all.
        /// </summary>
        private void BindGroupCategory()
        {
            if (ListGroups != null && ListGroups.Count > 0)
            {
                
                List<GroupCategory> listGroupCategory = new List<GroupCategory>();
                foreach (Group item in ListGroups)
                {
                    if (item.TheGroupCategory != null && listGroupCategory.Count(gc => gc.GroupCategoryID == item.TheGroupCategory.GroupCategoryID) == 0) 
                    {
                        listGroupCategory.Add(item.TheGroupCategory);
                    }
                }
                this.rptGroupCategory.DataSource = listGroupCategory;
                this.rptGroupCategory.DataBind();
            }
        }
        /// <summary>
        /// The repository is created on first use and kept in the field so Page_Unload can dispose
        /// it.
        /// </summary>
        private List<Group> GetGroups()
        {
            if (_GroupRepository == null)
            {
                _GroupRepository = new GroupRepository();
            }
            return _GroupRepository.GetAllGroups();
        }
    }
}
