using DataAccess.Models;
using System;
using System.Collections.Generic;

namespace DataAccess.Repository
{
    /// <summary>
    /// 群组仓库接口
    /// </summary>
    public interface IGroupRepository : IDisposable
    {
        /// <summary>
        /// 获取群组(含分类和未删除的KPI)
        /// </summary>
        Group GetTheGroup(int groupID);

        /// <summary>
        /// 获取在首页显示的群组及其本年度的KPI
        /// </summary>
        List<Group> GetShowOnHomeGroupWithKPIs();

        /// <summary>
        /// 获取所有群组及其指定年度的KPI
        /// </summary>
        List<Group> GetAllGroupWithKPIs(int year);

        /// <summary>
        /// 获取所有群组(含分类)
        /// </summary>
        List<Group> GetAllGroups();

        /// <summary>
        /// 获取分类下(0为所有分类)的群组及其本年度的KPI和进度
        /// </summary>
        List<Group> GetGroupWithKPIAndProgressByGroupCategory(int categoryID);
    }
}
