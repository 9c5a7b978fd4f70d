/*
 * Plain row for portal users read through stored procedures; it carries no key or validation
 * attributes, and IsDocReceiver is an int flag rather than a bool.
 */
namespace DataAccess.Models
{
    /// <summary>
    /// 门户用户(由存储过程KPI_GetUser2等读取, DeptId即KPI群组ID)
    /// </summary>
    public sealed class User2
    {
        public int ID { get; set; }
        public string UserName { get; set; }
        public string UserCName { get; set; }
        public int DeptId { get; set; }
        public int IsDocReceiver { get; set; }
        public string MobileNO { get; set; }
        public int SectionOfficeID { get; set; }
        public string Address { get; set; }
        public string DeptName { get; set; }
    }
}
