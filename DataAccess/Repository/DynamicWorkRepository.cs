/*
 * Stores and reads WorkNews items. Create, edit and batch delete go through one Entity Framework
 * context held by the repository instance, while paged listing runs a stored procedure through
 * SqlHelper and maps the rows by hand. Entities that GetDetailWorkNews or Find load stay tracked
 * by that context, which matters for later EditWorkNews calls on the same instance.
 */
using DataAccess.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace DataAccess.Repository
{
    /// <summary>
    /// 工作动态仓库类
    /// </summary>
    public class DynamicWorkRepository:Interface.IDynamicWorkRepository
    {
        /// <summary>
        /// Created with the repository and shared by all its context-based methods, so an entity
        /// tracked in one call stays tracked in later ones.
        /// </summary>
        private KPIDbContext _KPIDBContext = new KPIDbContext();
        /// <summary>
        /// 添加一个工作动态
        /// </summary>
        /// <param name="wn">工作动态实体</param>
        /// <returns>返回添加结果(true为成功)</returns>
        public bool CreateWorkNews(WorkNews wn)
        {
            // Becomes true once SaveChanges completes; a failure propagates as an exception rather
            // than returning false.
            bool Result = false;
            try
            {
                _KPIDBContext.WorkNews.Add(wn);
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
        /// 修改工作动态
        /// </summary>
        /// <param name="wn">工作动态实体</param>
        /// <returns>返回修改结果(true为成功)</returns>
        public bool EditWorkNews(WorkNews wn)
        {
            bool Result = false;
            // A null entity or an ID of zero or less returns false without touching the database.
            if(wn != null && wn.WorkNewsID > 0 )
            {
                try
                {
                    // Marking the entity Modified writes every mapped column from wn, so
                    // properties left null overwrite stored values. If this context already tracks
                    // another instance with the same key, such as one loaded by GetDetailWorkNews
                    // on this repository, this line throws InvalidOperationException.
                    _KPIDBContext.Entry(wn).State = System.Data.Entity.EntityState.Modified;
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
        /// 分页查询工作动态
        /// </summary>
        public IList<WorkNews> GetWorkNewsListPageing(string keys, int PageSize, int PageIndex, out int PageCount, out int rowCount)
        {
            IList<WorkNews> list = new List<WorkNews>();
            // Output parameters start empty and are read after GetDataSet returns, so the values
            // left in them become the page and row counts.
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
            DataTable table = SqlHelper.GetDataSet(CommandType.StoredProcedure, @"proc_selectWorkNewsPageing", param);
            // Convert.ToInt32 turns a value still null into 0.
            PageCount = Convert.ToInt32(PageCounts.Value);
            rowCount = Convert.ToInt32(rowCounts.Value);
            // Rows built here are not tracked by the context, so saving one back requires
            // EditWorkNews to attach it.
            foreach (DataRow item in table.Rows)
            {
                WorkNews w = new WorkNews();
                w.WorkNewsID = Convert.ToInt32(item["WorkNewsID"]);
                // A DBNull title or content becomes an empty string through ToString.
                w.WorkNewsTitle = item["WorkNewsTitle"].ToString();
                w.WorkNewsContent = item["WorkNewsContent"].ToString();
                // DBNull dates map to null; other values are converted through their string form.
                w.WorkNewsAddTime = item["WorkNewsAddTime"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(item["WorkNewsAddTime"].ToString());
                w.WorkNewsModifyTime = item["WorkNewsModifyTime"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(item["WorkNewsModifyTime"].ToString());
                list.Add(w);
            }
            return list;
        }

        /// <summary>
        /// 根据工作动态编号查询工作动态
        /// </summary>
        /// <param name="wnid">工作动态编号</param>
        /// <returns>返回该工作动态实体</returns>
        public WorkNews GetDetailWorkNews(int wnid)
        {
            // Returns null when no row matches; a found entity stays tracked by the shared
            // context.
            return _KPIDBContext.WorkNews.FirstOrDefault(w=>w.WorkNewsID == wnid);
        }

        /// <summary>
        /// 根据工作动态表根据list集合中的工作动态编号批量删除
        /// </summary>
        /// <param name="wnIDs">工作动态ID列表</param>
        /// <returns>返回删除结果(true为成功)</returns>
        public bool DeleteWorkNews(List<int> wnIDs)
        {
            bool Result = false;
            // A null or empty list returns false without querying.
            if(wnIDs != null && wnIDs.Count >0)
            {
                try
                {
                    foreach (var wd in wnIDs)
                    {
                        // Find checks entities the context already tracks before querying, and IDs
                        // with no row are skipped.
                        WorkNews workDynamic = _KPIDBContext.WorkNews.Find(wd);
                        if (workDynamic != null)
                        {
                            _KPIDBContext.WorkNews.Remove(workDynamic);
                        }
                    }
                    // Every removal is saved in one SaveChanges: for IDs [3, 7] where only 3
                    // exists, one row is deleted and the method returns true, and if none exist it
                    // returns false.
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
