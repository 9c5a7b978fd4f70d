/*
 * Platform account entity. The password is kept only in encrypted form, and RoleName holds a role
 * string such as supervisitors. The login and modify fields are nullable, so a new row needs none
 * of them.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DataAccess.Models
{
    /// <summary>
    /// 本平台用户实体(管理员,监督者)
    /// </summary>
    public sealed class User
    {
        [Key]
        public int UserID { get; set; }

        [Required(ErrorMessage = "用户名不能为空")]
        public string UserName { get; set; }

        /// <summary>
        /// 加密后的密码
        /// </summary>
        public string Password { get; set; }

        public string RoleName { get; set; }

        public DateTime? LastLoginTime { get; set; }

        public string LastLoginIP { get; set; }

        public DateTime? ModifyTime { get; set; }
    }
}
