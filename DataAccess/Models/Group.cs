/*
 * Group (unit) entity that owns KPIs through their GroupID. GroupRepository loads TheGroupCategory
 * by GroupCategoryID and fills ListKPIs with one year's undeleted KPIs.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DataAccess.Models
{
    /// <summary>
    /// 群组(单位)实体
    /// </summary>
    public sealed class Group
    {
        [Key]
        public int GroupID { get; set; }

        [Required(ErrorMessage = "名称不能为空")]
        public string GroupName { get; set; }

        public string GroupShortName { get; set; }

        public string GroupDispName { get; set; }

        /// <summary>
        /// 是否在首页显示
        /// </summary>
        public bool IsShowOnHomePage { get; set; }

        public int GroupCategoryID { get; set; }

        public GroupCategory TheGroupCategory { get; set; }

        /// <summary>
        /// Stays null until GroupRepository loads KPIs; it sets an empty list first, so groups
        /// without KPIs still get a list.
        /// </summary>
        public List<KPI> ListKPIs { get; set; }
    }
}
