using DataAccess.Models;
using System.Collections.Generic;

namespace DataAccess.Repository.Interface
{
    /// <summary>
    /// Contract for work news. GetWorkNewsListPageing filters by keys and returns one page;
    /// PageCount and rowCount come back as out values, so callers get the total pages and rows
    /// alongside the page. Note that PageSize comes before PageIndex here, the reverse of the mail
    /// lists. Deletion takes a list of ids.
    /// </summary>
    public interface IDynamicWorkRepository
    {
        /// <summary>
        /// 创建WorkNews
        /// </summary>
        /// <param name="wn"></param>
        /// <returns></returns>
        bool CreateWorkNews(WorkNews wn);

        /// <summary>
        /// 编辑WorkNews
        /// </summary>
        /// <param name="wn"></param>
        /// <returns></returns>
        bool EditWorkNews(WorkNews wn);

        /// <summary>
        /// 获取WorkNews
        /// </summary>
        /// <param name="keys"></param>
        /// <param name="PageSize"></param>
        /// <param name="PageIndex"></param>
        /// <param name="PageCount"></param>
        /// <param name="rowCount"></param>
        /// <returns></returns>
        IList<WorkNews> GetWorkNewsListPageing(string keys, int PageSize, int PageIndex, out int PageCount, out int rowCount);

        /// <summary>
        /// 获取WorkNews详细
        /// </summary>
        /// <param name="wnid"></param>
        /// <returns></returns>
        WorkNews GetDetailWorkNews(int wnid);

        /// <summary>
        /// 删除WorkNews
        /// </summary>
        /// <param name="wnIDs"></param>
        /// <returns></returns>
        bool DeleteWorkNews(List<int> wnIDs);
    }
}
