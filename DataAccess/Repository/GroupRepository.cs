/*
 * Reads groups with their category, then their undeleted KPIs with progress and pending edits,
 * through one context kept for the repository's lifetime. Each public reader narrows the groups
 * and picks the KPI year. LoadKPIs relies on the context attaching the KPIs to groups it already
 * tracks, so the groups and KPIs must come from this same context.
 */
using DataAccess.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace DataAccess.Repository
{
    /// <summary>
    /// 群组仓库类, 群组连同其指定年份的KPI(含进度和待审核的修改)一起读取
    /// </summary>
    public class GroupRepository : IGroupRepository
    {
        private KPIDbContext _KPIDBContext = new KPIDbContext();

        public Group GetTheGroup(int groupID)
        {
            Group theGroup = _KPIDBContext.Group.Include(g => g.TheGroupCategory).FirstOrDefault(g => g.GroupID == groupID);
            if (theGroup != null)
            {
                // Loads the group's KPIs from every year, unlike the list readers, which filter by
                // year.
                LoadKPIs(new List<Group> { theGroup }, _KPIDBContext.KPI.Where(k => k.GroupID == groupID));
            }
            return theGroup;
        }

        public List<Group> GetShowOnHomeGroupWithKPIs()
        {
            return GetGroupsWithKPIs(_KPIDBContext.Group.Where(g => g.IsShowOnHomePage), DateTime.Now.Year);
        }

        public List<Group> GetAllGroupWithKPIs(int year)
        {
            return GetGroupsWithKPIs(_KPIDBContext.Group, year);
        }

        public List<Group> GetAllGroups()
        {
            return _KPIDBContext.Group.Include(g => g.TheGroupCategory).OrderBy(g => g.GroupID).ToList();
        }

        public List<Group> GetGroupWithKPIAndProgressByGroupCategory(int categoryID)
        {
            return GetGroupsWithKPIs(_KPIDBContext.Group.Where(g => categoryID == 0 || g.GroupCategoryID == categoryID), DateTime.Now.Year);
        }

        private List<Group> GetGroupsWithKPIs(IQueryable<Group> groups, int year)
        {
            List<Group> list = groups.Include(g => g.TheGroupCategory).OrderBy(g => g.GroupID).ToList();
            // The IDs are collected first so the KPI query can filter with an IN list over them.
            List<int> ids = list.Select(g => g.GroupID).ToList();
            LoadKPIs(list, _KPIDBContext.KPI.Where(k => k.TheYear == year && ids.Contains(k.GroupID)));
            return list;
        }

        /// <summary>
        /// 读取未删除的KPI, 由上下文的关系修正填入各群组的ListKPIs
        /// </summary>
        private void LoadKPIs(List<Group> groups, IQueryable<KPI> kpis)
        {
            foreach (Group g in groups)
            {
                // Groups with no KPIs end up with an empty list instead of null.
                g.ListKPIs = g.ListKPIs ?? new List<KPI>();
            }
            // The returned list is not used. ToList is what runs the query, and without it every
            // ListKPIs would stay empty.
            kpis.Where(k => !k.IsDeleted)
                .Include(k => k.TheKPIProgress).Include(k => k.TheKPIForUpdate).Include(k => k.TheKPIProgressForUpdate)
                .OrderBy(k => k.KPIID).ToList();
        }

        public void Dispose()
        {
            _KPIDBContext.Dispose();
        }
    }
}
