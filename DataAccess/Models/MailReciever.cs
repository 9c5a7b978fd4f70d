/*
 * One recipient's copy of a mail, found by MailID plus Reciever; MailRepository deletes this row
 * when the mail is deleted from that inbox.
 */
namespace DataAccess.Models
{
    /// <summary>
    /// 邮件收件人(收件箱中的一条)
    /// </summary>
    public sealed class MailReciever
    {
        public int MailID { get; set; }

        public string Reciever { get; set; }

        /// <summary>
        /// 1为已读
        /// </summary>
        public int IsRead { get; set; }

        public MailMessage TheMailMessage { get; set; }
    }
}
