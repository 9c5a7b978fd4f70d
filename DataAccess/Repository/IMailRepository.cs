using DataAccess.Models;
using System;
using System.Collections.Generic;
namespace DataAccess.Repository
{
    /// <summary>
    /// Contract for staff messages. A message has one sender outbox view and a per-recipient inbox
    /// view, so deletion comes in three forms: DeleteMail by id or id list, DeleteOutboxMail for
    /// the sender's copies, and DeleteInboxMail scoped to one receiver by name. Paged lists report
    /// the full match count through totalRecords so callers can size pagers; SetRecievedMailIsRead
    /// takes the read state as an int rather than a bool, and GetUnReadMailCount counts only the
    /// named user's inbox.
    /// </summary>
    public interface IMailRepository : IDisposable
    {
        /// <summary>
        /// 创建一条信息数据
        /// </summary>
        /// <param name="theMailMessage"></param>
        /// <returns></returns>
        bool CreateMail(MailMessage theMailMessage);
        /// <summary>
        /// 更新一条信息信息
        /// </summary>
        /// <param name="theMailMessage"></param>
        /// <returns></returns>
        bool UpdateMail(MailMessage theMailMessage);
        /// <summary>
        /// 删除一条邮件数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        bool DeleteMail(int id);
        /// <summary>
        /// 删除一组信息数据
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        bool DeleteMail(List<int> ids);
        /// <summary>
        /// 获取用户的收信箱分页列表
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="pageIndex">请求页索引</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="totalRecords">总记录数</param>
        /// <returns></returns>
        List<MailMessage> GetRecievedMailList(string userName, int pageIndex, int pageSize, out int totalRecords);
        /// <summary>
        /// 获取用户的发件箱分页列表
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="pageIndex">请求页索引</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="totalRecords">总记录数</param>
        /// <returns></returns>
        List<MailMessage> GetSentMailList(string userName, int pageIndex, int pageSize, out int totalRecords);
        /// <summary>
        /// 获取一条信息
        /// </summary>
        /// <param name="id">信息ID</param>
        /// <returns></returns>
        MailMessage GetTheMailMessage(int id);
        /// <summary>
        /// 删除一组发件箱信息
        /// </summary>
        /// <param name="lstIDs"></param>
        /// <returns></returns>
        bool DeleteOutboxMail(List<int> lstIDs);
        /// <summary>
        /// 删除收件箱信箱
        /// </summary>
        /// <param name="lstIDs"></param>
        /// <returns></returns>
        bool DeleteInboxMail(List<int> lstIDs, string reciever);
        /// <summary>
        /// 设置收件箱信箱的阅读或未阅读状态
        /// </summary>
        /// <param name="reciever"></param>
        /// <param name="mailID"></param>
        /// <param name="isRead"></param>
        /// <returns></returns>
        bool SetRecievedMailIsRead(string reciever, int mailID, int isRead);

        /// <summary>
        /// 获取收件箱未读邮件的数量
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        int GetUnReadMailCount(string userName);

        /// <summary>
        /// 获取用户已发送邮件(或草稿)的分页列表
        /// </summary>
        List<MailMessage> GetSendedMailList(string userName, int pageIndex, int pageSize, out int totalRecords, bool drafts = false);

        /// <summary>
        /// 删除用户已发送的一组邮件(或草稿)
        /// </summary>
        bool DeleteSendMail(List<int> lstIDs, string userName);
    }
}
