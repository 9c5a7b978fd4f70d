/*
 * Entity for one KPI item of a group in a given year. It shares its KPIID one-to-one with its
 * progress row, its pending edit and its pending progress edit, and KPIRepository loads and
 * removes these together with it. CurrentState decides whether a pending edit is copied in or
 * dropped. IsDeleted hides the item from GroupRepository lists while keeping its rows.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DataAccess.Models
{
    /// <summary>
    /// KPI指标实体
    /// </summary>
    public sealed class KPI
    {
        [Key]
        public int KPIID { get; set; }

        public int GroupID { get; set; }

        public Group TheGroup { get; set; }

        [Required(ErrorMessage = "KPI内容不能为空")]
        public string KPIContent { get; set; }

        public string ActionPlans { get; set; }

        public DateTime? StartTime { get; set; }

        public DateTime? FinishTime { get; set; }

        public string ResponseDepartment { get; set; }

        public string ResponsablePerson { get; set; }

        public string RPTel { get; set; }

        public string ResponsibleLeadership { get; set; }

        public string RLTel { get; set; }

        /// <summary>
        /// 当前状态(review_pending等)
        /// </summary>
        public string CurrentState { get; set; }

        public string PreState { get; set; }

        public DateTime? KPIAddTime { get; set; }

        /// <summary>
        /// Year the KPI counts toward; group lists and the quarterly progress reminder both filter
        /// on it.
        /// </summary>
        public int TheYear { get; set; }

        public string CreateUserName { get; set; }

        /// <summary>
        /// 是否已删除(从列表中移除)
        /// </summary>
        public bool IsDeleted { get; set; }

        public KPIForUpdate TheKPIForUpdate { get; set; }

        public KPIProgress TheKPIProgress { get; set; }

        public KPIProgressForUpdate TheKPIProgressForUpdate { get; set; }
    }
}
