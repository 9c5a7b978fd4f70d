using DataAccess.Models;
using System;

namespace DataAccess.Repository
{
    /// <summary>
    /// KPI仓库接口
    /// </summary>
    public interface IKPIRepository : IDisposable
    {
        /// <summary>
        /// 获取KPI(含群组,待审核的修改,进度和待审核的进度修改)
        /// </summary>
        KPI GetTheKPI(int kpiID);

        bool CreateKPI(KPI theKPI);

        /// <summary>
        /// 更新KPI; consumeUpdate为true时处理待审核的修改:
        /// 状态为kpi_of_modification_modified_review_approved时将修改写入KPI, 否则丢弃修改
        /// </summary>
        bool UpdateKPI(KPI theKPI, bool consumeUpdate);

        /// <summary>
        /// 删除KPI; deleteComplete为false时只从列表中移除, 为true时连同其关联数据彻底删除
        /// </summary>
        bool DeleteKPI(int kpiID, bool deleteComplete);

        /// <summary>
        /// 保存KPI的待审核修改(已有时覆盖)
        /// </summary>
        bool CreateKPIForUpdate(KPIForUpdate kpiForUpdate);
    }
}
