/*
 * Work news entity. Only the title is required, and both timestamps are nullable, so a record can
 * be stored without add or modify times.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DataAccess.Models
{
    /// <summary>
    /// 工作动态实体
    /// </summary>
    public sealed class WorkNews
    {
        [Key]
        public int WorkNewsID { get; set; }

        [Required(ErrorMessage = "标题不能为空")]
        public string WorkNewsTitle { get; set; }

        public string WorkNewsContent { get; set; }

        public DateTime? WorkNewsAddTime { get; set; }

        public DateTime? WorkNewsModifyTime { get; set; }
    }
}
