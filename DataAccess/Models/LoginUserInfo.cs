/*
 * Serializable holder of the signed-in user's identity, department and role. UserDisplayName has
 * no storage of its own and always returns UserName.
 */
using System;

namespace DataAccess.Models
{
    /// <summary>
    /// 当前登录用户信息
    /// </summary>
    [Serializable]
    public sealed class LoginUserInfo
    {
        public int UserID { get; set; }
        public string UserName { get; set; }

        /// <summary>
        /// 显示名称(用户名)
        /// </summary>
        public string UserDisplayName { get { return UserName; } }
        public int DeptID { get; set; }
        public string DeptName { get; set; }
        public string RoleName { get; set; }

        /// <summary>
        /// 自动登录的过期时间, 为空时只在本次会话中有效
        /// </summary>
        public DateTime? LoginExpires { get; set; }
    }
}
