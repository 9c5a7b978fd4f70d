using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DataAccess.Models
{
    /// <summary>
    /// 群组分类实体
    /// </summary>
    public sealed class GroupCategory
    {
        /// <summary>
        /// 群组分类ID
        /// </summary>
        [Key]
        public int GroupCategoryID { get; set; }

        /// <summary>
        /// 群组分类名称
        /// </summary>
        [Required(ErrorMessage="名称不能为空")]
        public string GroupCategoryName { get; set; }

        /// <summary>
        /// 群组分类描述
        /// </summary>
        public string GroupCategoryDescription { get; set; }

        /// <summary>
        /// 群组分类添加时间
        /// </summary>
        public DateTime? GroupCategoryAddTime { get; set; }

        /// <summary>
        /// 群组分类修改时间
        /// </summary>
        public DateTime? GroupCategoryModifyTime { get; set; }

        /// <summary>
        /// 属于该群组分类的群组集
        /// </summary>
        public List<Group> ListGroups { get; set; }
    }
}
