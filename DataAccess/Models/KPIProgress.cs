/*
 * Per-quarter progress text for a KPI, stored under the KPI's own KPIID. KPIProgressRepository
 * merges incoming quarters into it and keeps the stored text wherever the incoming value is null.
 * The quarterly reminder reads the one field that matches the current quarter.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DataAccess.Models
{
    /// <summary>
    /// KPI进度实体, 与KPI同键
    /// </summary>
    public sealed class KPIProgress
    {
        [Key]
        public int KPIID { get; set; }
        public string Quarter1Progress { get; set; }
        public string Quarter2Progress { get; set; }
        public string Quarter3Progress { get; set; }
        public string Quarter4Progress { get; set; }
        public DateTime? KPIProgressAddTime { get; set; }

        /// <summary>
        /// 进度状态(processing, 年底考核结果)
        /// </summary>
        public string KPIProgressState { get; set; }
        public string EndOfTheYearAssessment { get; set; }
        public string KPIProgressRemark { get; set; }
        public KPI TheKPI { get; set; }
    }
}
