/*
 * Stores and lists in-site mail on a context the repository owns. Each mail is one message row
 * plus one receiver row per recipient. Inbox reads and deletions work on receiver rows, while
 * DeleteMail removes both kinds of rows for good. Lists page with a 1-based index, and
 * GetTheMailMessage returns an untracked copy that UpdateMail writes back.
 */
using DataAccess.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace DataAccess.Repository
{
    /// <summary>
    /// 站内邮件仓库类. 发件人的删除标记在MailIsDelete上, 收件人的删除移除其收件记录;
    /// MailRecievers为空的邮件是草稿.
    /// </summary>
    public class MailRepository : IMailRepository
    {
        private KPIDbContext _KPIDBContext = new KPIDbContext();

        public bool CreateMail(MailMessage theMailMessage)
        {
            if (theMailMessage == null)
            {
                return false;
            }
            // Keeps a creation time the caller gave and fills in the current time only when none
            // was given.
            theMailMessage.CreatedTime = theMailMessage.CreatedTime ?? DateTime.Now;
            if (theMailMessage.ListMailReciever != null && string.IsNullOrWhiteSpace(theMailMessage.MailRecievers))
            {
                // Duplicate recipients are dropped, keeping the first row per name, and the names
                // are then joined. Rows for a, b, a give MailRecievers "a b" and two receiver
                // rows. A caller that already set MailRecievers keeps both values as given.
                theMailMessage.ListMailReciever = theMailMessage.ListMailReciever.GroupBy(r => r.Reciever).Select(g => g.First()).ToList();
                theMailMessage.MailRecievers = string.Join(" ", theMailMessage.ListMailReciever.Select(r => r.Reciever));
            }
            _KPIDBContext.MailMessages.Add(theMailMessage);
            return _KPIDBContext.SaveChanges() > 0;
        }

        public bool UpdateMail(MailMessage theMailMessage)
        {
            if (theMailMessage == null || theMailMessage.MailID <= 0)
            {
                return false;
            }
            if (_KPIDBContext.Entry(theMailMessage).State == EntityState.Detached)
            {
                // Setting the state on a detached message attaches it and marks every column for
                // update; this is how copies from GetTheMailMessage are saved.
                _KPIDBContext.Entry(theMailMessage).State = EntityState.Modified;
            }
            _KPIDBContext.SaveChanges();
            return true;
        }

        public bool DeleteMail(int id)
        {
            return DeleteMail(new List<int> { id });
        }

        public bool DeleteMail(List<int> ids)
        {
            if (ids == null || ids.Count == 0)
            {
                return false;
            }
            // Receiver rows go in the same SaveChanges as their messages, so no inbox entry is
            // left pointing at a deleted mail.
            _KPIDBContext.MailRecievers.RemoveRange(_KPIDBContext.MailRecievers.Where(r => ids.Contains(r.MailID)).ToList());
            _KPIDBContext.MailMessages.RemoveRange(_KPIDBContext.MailMessages.Where(m => ids.Contains(m.MailID)).ToList());
            return _KPIDBContext.SaveChanges() > 0;
        }

        /// <summary>
        /// 收件箱: 每封邮件的ListMailReciever只含该收件人自己的收件记录
        /// </summary>
        public List<MailMessage> GetRecievedMailList(string userName, int pageIndex, int pageSize, out int totalRecords)
        {
            IQueryable<MailReciever> query = _KPIDBContext.MailRecievers.Where(r => r.Reciever == userName);
            totalRecords = query.Count();
            // Counting and paging run on receiver rows. A pageIndex below 1 is read as 1, and page
            // 3 with size 10 skips 20 rows. The messages are picked out after ToList has loaded
            // them.
            return query.Include(r => r.TheMailMessage)
                .OrderByDescending(r => r.TheMailMessage.MailSendTime).ThenByDescending(r => r.MailID)
                .Skip((Math.Max(pageIndex, 1) - 1) * pageSize).Take(pageSize)
                .ToList().Select(r => r.TheMailMessage).ToList();
        }

        public List<MailMessage> GetSentMailList(string userName, int pageIndex, int pageSize, out int totalRecords)
        {
            return GetSendedMailList(userName, pageIndex, pageSize, out totalRecords);
        }

        public List<MailMessage> GetSendedMailList(string userName, int pageIndex, int pageSize, out int totalRecords, bool drafts = false)
        {
            IQueryable<MailMessage> query = _KPIDBContext.MailMessages.Where(m => m.MailFrom == userName && m.MailIsDelete == 0
                && (m.MailRecievers == null || m.MailRecievers == "") == drafts);
            totalRecords = query.Count();
            return query.OrderByDescending(m => m.CreatedTime).ThenByDescending(m => m.MailID)
                .Skip((Math.Max(pageIndex, 1) - 1) * pageSize).Take(pageSize).ToList();
        }

        /// <summary>
        /// 邮件以不跟踪的方式读取, 调用者对它的修改只经UpdateMail保存
        /// </summary>
        public MailMessage GetTheMailMessage(int id)
        {
            return _KPIDBContext.MailMessages.AsNoTracking().FirstOrDefault(m => m.MailID == id);
        }

        public bool DeleteOutboxMail(List<int> lstIDs)
        {
            if (lstIDs == null || lstIDs.Count == 0)
            {
                return false;
            }
            // No sender check is made here; DeleteSendMail narrows the IDs to the sender's own
            // mails before calling in.
            foreach (MailMessage m in _KPIDBContext.MailMessages.Where(m => lstIDs.Contains(m.MailID)).ToList())
            {
                m.MailIsDelete = 1;
            }
            _KPIDBContext.SaveChanges();
            return true;
        }

        public bool DeleteSendMail(List<int> lstIDs, string userName)
        {
            if (lstIDs == null || lstIDs.Count == 0)
            {
                return false;
            }
            // When none of the IDs belong to the sender, the list passed on is empty and the
            // result is false.
            return DeleteOutboxMail(_KPIDBContext.MailMessages.Where(m => lstIDs.Contains(m.MailID) && m.MailFrom == userName).Select(m => m.MailID).ToList());
        }

        public bool DeleteInboxMail(List<int> lstIDs, string reciever)
        {
            if (lstIDs == null || lstIDs.Count == 0)
            {
                return false;
            }
            // Only this recipient's rows are removed; the message and the other recipients' copies
            // remain.
            _KPIDBContext.MailRecievers.RemoveRange(_KPIDBContext.MailRecievers.Where(r => lstIDs.Contains(r.MailID) && r.Reciever == reciever).ToList());
            _KPIDBContext.SaveChanges();
            return true;
        }

        public bool SetRecievedMailIsRead(string reciever, int mailID, int isRead)
        {
            MailReciever theReciever = _KPIDBContext.MailRecievers.Find(mailID, reciever);
            if (theReciever == null)
            {
                return false;
            }
            // isRead is stored as given, and GetUnReadMailCount treats only 0 as unread.
            theReciever.IsRead = isRead;
            _KPIDBContext.SaveChanges();
            return true;
        }

        public int GetUnReadMailCount(string userName)
        {
            return _KPIDBContext.MailRecievers.Count(r => r.Reciever == userName && r.IsRead == 0);
        }

        public void Dispose()
        {
            _KPIDBContext.Dispose();
        }
    }
}
