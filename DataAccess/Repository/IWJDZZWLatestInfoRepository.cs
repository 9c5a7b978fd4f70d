using DataAccess.Models;

namespace DataAccess.Repository
{
    /// <summary>
    /// Contract for latest-activity entries, each keyed by a guid string, plus the monthly
    /// progress-report reminder, which takes no arguments.
    /// </summary>
    public interface IWJDZZWLatestInfoRepository
    {
        /// <summary>
        /// 添加最新动态
        /// </summary>
        /// <param name="lguid"></param>
        /// <param name="title"></param>
        void AddLatestInfo(string lguid, string title,string url,string userName,string groupName);
        /// <summary>
        /// 删除最新动态
        /// </summary>
        /// <param name="guid"></param>
        void DeleteLatestInfo(string guid);
        /// <summary>
        /// KPI进度上报延迟或未上报提醒
        /// </summary>
        void KPIProgressReportWarning();
    }
}
