/*
 * Writes portal notices into a LatestInfo table with raw SQL on a context it owns, and deletes
 * them by GUID. The reminder picks this year's approved, undeleted KPIs and reads each one's
 * progress text for the current quarter. It posts one notice per KPI whose text is missing or
 * blank, linking to that group's KPI list for the KPI's creator. Each insert runs at once, with no
 * SaveChanges.
 */
using System;
using System.Linq;

namespace DataAccess.Repository
{
    /// <summary>
    /// 门户"最新动态"仓库类, 写入门户数据库的LatestInfo表
    /// </summary>
    public class GALROLIXLatestInfoRepository : IWJDZZWLatestInfoRepository, IDisposable
    {
        private KPIDbContext _KPIDBContext = new KPIDbContext();

        public void AddLatestInfo(string lguid, string title, string url, string userName, string groupName)
        {
            _KPIDBContext.Database.ExecuteSqlCommand(
                "INSERT INTO LatestInfo (LGuid, Title, Url, UserName, GroupName, AddTime) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                lguid, title, url, userName, groupName, DateTime.Now);
        }

        public void DeleteLatestInfo(string guid)
        {
            _KPIDBContext.Database.ExecuteSqlCommand("DELETE FROM LatestInfo WHERE LGuid = @p0", guid);
        }

        /// <summary>
        /// 为本年度已审核通过、本季度还没有进度的KPI添加提醒
        /// </summary>
        public void KPIProgressReportWarning()
        {
            int year = DateTime.Now.Year;
            // Maps month to quarter: May gives (5 + 2) / 3 = 2, and December gives 14 / 3 = 4.
            int quarter = (DateTime.Now.Month + 2) / 3;
            var kpis = _KPIDBContext.KPI.Where(k => k.TheYear == year && !k.IsDeleted && k.CurrentState == "review_approved")
                .Select(k => new { k.KPIID, k.GroupID, k.CreateUserName, k.TheKPIProgress }).ToList();
            foreach (var k in kpis)
            {
                // A KPI with no progress row counts as unreported, the same as blank text for the
                // quarter.
                string progress = k.TheKPIProgress == null ? null : new[] { k.TheKPIProgress.Quarter1Progress, k.TheKPIProgress.Quarter2Progress,
                    k.TheKPIProgress.Quarter3Progress, k.TheKPIProgress.Quarter4Progress }[quarter - 1];
                if (string.IsNullOrWhiteSpace(progress))
                {
                    AddLatestInfo(Guid.NewGuid().ToString(), "KPI管理平台消息：您有一条KPI指标本季度的进度还没有上报。",
                        "KPIList.aspx?groupid=" + k.GroupID.ToString() + "&username=" + k.CreateUserName, k.CreateUserName, "KPI管理平台");
                }
            }
        }

        public void Dispose()
        {
            _KPIDBContext.Dispose();
        }
    }
}
