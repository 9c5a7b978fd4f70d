/*
 * Manages PolicyDocuments records. Insert, update and batch delete use a context owned by the
 * repository instance, while the paged list comes from a stored procedure whose rows are copied
 * into new entities. Because loaded entities remain tracked, the order of detail lookups and edits
 * on one instance matters.
 */
using DataAccess.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace DataAccess.Repository
{
    public class IMPPolicyDocument : Interface.IPolicyDocuments
    {
        /// <summary>
        /// One context per repository instance, shared by every context-based method, so entities
        /// tracked by earlier calls remain attached.
        /// </summary>
        private KPIDbContext _KPIDBContext = new KPIDbContext();
        /// <summary>
        /// 添加一个政策文档
        /// </summary>
        /// <param name="p">政策文档实体</param>
        /// <returns>返回添加结果(true为成功)</returns>
        public bool CreatePolicyDocument(PolicyDocuments p)
        {
            // Set to true after SaveChanges returns; on failure the exception reaches the caller
            // and false is never returned.
            bool Result = false;
            try
            {
                _KPIDBContext.PolicyDocuments.Add(p);
                _KPIDBContext.SaveChanges();
                Result = true;
            }
            catch (Exception)
            {
                throw;
            }
            return Result;
        }

        /// <summary>
        /// 根据关键字和页码分页查询政策文档
        /// </summary>
        public IList<PolicyDocuments> GetPolicyDocumentsListPageing(string keys, int PageSize, int PageIndex,
            out int PageCount, out int rowCount)
        {
            IList<PolicyDocuments> list = new List<PolicyDocuments>();
            // Both output parameters are typed Int32 with no initial value, and the procedure is
            // expected to fill them with the total page and row counts.
            SqlParameter PageCounts = new SqlParameter("@PageCount", null);
            PageCounts.DbType = DbType.Int32;
            PageCounts.Direction = ParameterDirection.Output;
            SqlParameter rowCounts = new SqlParameter("@rowCount", null);
            rowCounts.DbType = DbType.Int32;
            rowCounts.Direction = ParameterDirection.Output;
            //存储过程参数数组
            SqlParameter[] param = {
                                     new SqlParameter("@pagesize",PageSize),
                                     new SqlParameter("@pageindex",PageIndex),
                                     PageCounts,
                                     rowCounts,
                                     new SqlParameter("@keys",keys)
                                   };
            DataTable table = SqlHelper.GetDataSet(CommandType.StoredProcedure, @"proc_selectPolicyDocumentsPageing", param);
            // Read only after GetDataSet returns, and a value that is still null converts to 0.
            PageCount = Convert.ToInt32(PageCounts.Value);
            rowCount = Convert.ToInt32(rowCounts.Value);
            // Each row becomes a new untracked entity; DBNull title or content becomes an empty
            // string, and null dates stay null.
            foreach (DataRow item in table.Rows)
            {
                PolicyDocuments po = new PolicyDocuments();
                po.PolicyDocumentID = Convert.ToInt32(item["PolicyDocumentID"]);
                po.PolicyDocumentTitle = item["PolicyDocumentTitle"].ToString();
                po.PolicyDocumentContent = item["PolicyDocumentContent"].ToString();
                // A non-null date is converted through its string form.
                po.PolicyDocumentAddTime = item["PolicyDocumentAddTime"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(item["PolicyDocumentAddTime"].ToString());
                po.PolicyDocumentModifyTime = item["PolicyDocumentModifyTime"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(item["PolicyDocumentModifyTime"].ToString());
                list.Add(po);
            }
            return list;
        }

        /// <summary>
        /// 查询指定编号政策文档
        /// </summary>
        /// <param name="pdid">政策文档编号</param>
        /// <returns>返回该政策文档实体</returns>
        public PolicyDocuments GetDetailPolicyDocuments(int pdid)
        {
            // Yields null for an unknown ID; the returned entity is tracked, so passing a separate
            // copy with the same key to EditPolicyDocument on this instance will fail.
            return _KPIDBContext.PolicyDocuments.FirstOrDefault(pd => pd.PolicyDocumentID == pdid);
        }

        /// <summary>
        /// 修改政策文档
        /// </summary>
        /// <param name="p">政策文档实体</param>
        /// <returns>返回修改结果(true为成功)</returns>
        public bool EditPolicyDocument(PolicyDocuments p)
        {
            bool Result = false;
            // Rejects a null entity or an ID of zero or less by returning false, with no database
            // call.
            if (p != null && p.PolicyDocumentID > 0)
            {
                try
                {
                    // Every mapped column is written from p, so the caller must send a fully
                    // populated entity; an already tracked instance with the same key makes this
                    // throw InvalidOperationException.
                    _KPIDBContext.Entry(p).State = System.Data.Entity.EntityState.Modified;
                    _KPIDBContext.SaveChanges();
                    Result = true;
                }
                catch
                {
                    throw;
                }
            }
            return Result;
        }

        /// <summary>
        /// 根据政策文档编号从政策文档表删除对应政策文档
        /// </summary>
        /// <param name="pdIDs">政策文档编号列表</param>
        /// <returns>返回删除结果(true为成功,false为失败)</returns>
        public bool DeletePolicyDocuments(List<int> pdIDs)
        {
            bool Result = false;
            // A null or empty list returns false immediately.
            if (pdIDs != null && pdIDs.Count > 0)
            {
                try
                {
                    foreach (var p in pdIDs)
                    {
                        // Missing IDs are ignored, and a duplicate ID finds the same tracked
                        // instance again.
                        PolicyDocuments policydocument = _KPIDBContext.PolicyDocuments.Find(p);
                        if (policydocument != null)
                        {
                            _KPIDBContext.PolicyDocuments.Remove(policydocument);
                        }
                    }
                    // One SaveChanges deletes all found documents together and reports true if at
                    // least one row was affected: [5, 9] with only 9 present deletes one row and
                    // gives true.
                    if (_KPIDBContext.SaveChanges() > 0)
                    {
                        Result = true;
                    }
                }
                catch
                {
                    throw;
                }

            }
            return Result;
        }
    }
}
