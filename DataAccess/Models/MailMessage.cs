/*
 * In-site mail entity that keeps its recipients twice. The space-separated MailRecievers string
 * decides draft versus sent. One MailReciever row per recipient holds that recipient's read flag
 * and inbox deletion. MailIsDelete only hides the mail from its sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DataAccess.Models
{
    /// <summary>
    /// 站内邮件实体; MailRecievers为空的邮件是草稿
    /// </summary>
    public sealed class MailMessage
    {
        [Key]
        public int MailID { get; set; }

        public string MailSubject { get; set; }

        public string MailContent { get; set; }

        /// <summary>
        /// 发件人用户名
        /// </summary>
        public string MailFrom { get; set; }

        public DateTime MailSendTime { get; set; }

        public DateTime? CreatedTime { get; set; }

        /// <summary>
        /// 附件的站内相对路径
        /// </summary>
        public string MailAttFile { get; set; }

        /// <summary>
        /// 发件人是否已删除(1为已删除)
        /// </summary>
        public int MailIsDelete { get; set; }

        /// <summary>
        /// 收件人用户名, 以空格分隔
        /// </summary>
        public string MailRecievers { get; set; }

        public List<MailReciever> ListMailReciever { get; set; }
    }
}
