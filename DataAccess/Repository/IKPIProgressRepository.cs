using DataAccess.Models;
using System;

namespace DataAccess.Repository
{
    /// <summary>
    /// KPI进度仓库接口
    /// </summary>
    public interface IKPIProgressRepository : IDisposable
    {
        /// <summary>
        /// applyUpdate为false时把给定季度的进度存入KPI的进度(没有时新建,其他季度不变);
        /// 为true时把待审核的进度修改写入进度并删除该修改
        /// </summary>
        bool SaveKPIProgress(KPIProgress kpiProgress, bool applyUpdate);

        /// <summary>
        /// 保存待审核的进度修改(已有时覆盖)
        /// </summary>
        bool SaveKPIProgressForUpdate(KPIProgressForUpdate kpiProgressForUpdate);

        /// <summary>
        /// 删除KPI的待审核进度修改
        /// </summary>
        bool DeleteKPIProgressForUpdate(int kpiID);
    }
}
