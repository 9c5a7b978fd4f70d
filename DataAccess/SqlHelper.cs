/*
 * Runs SQL text or a stored procedure on the connection of a fresh KPIDbContext. It loads the
 * returned rows into a DataTable and copies output parameter values back into the caller's
 * SqlParameter objects.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace DataAccess
{
    /// <summary>
    /// 在KPIDbContext的数据库上执行存储过程或SQL
    /// </summary>
    public static class SqlHelper
    {
        /// <summary>
        /// 执行命令并以DataTable返回结果, 输出参数的值写回调用者的参数
        /// </summary>
        public static DataTable GetDataSet(CommandType commandType, string commandText, SqlParameter[] parameters)
        {
            DataTable table = new DataTable();
            using (KPIDbContext context = new KPIDbContext())
            {
                DbConnection connection = context.Database.Connection;
                DbCommand cmd = connection.CreateCommand();
                cmd.CommandType = commandType;
                cmd.CommandText = commandText;
                // Each SqlParameter is copied into a parameter made by the connection's own
                // provider. A null value is sent as DBNull, and a null array means no parameters.
                foreach (SqlParameter p in parameters ?? new SqlParameter[0])
                {
                    DbParameter dbp = cmd.CreateParameter();
                    dbp.ParameterName = p.ParameterName;
                    dbp.DbType = p.DbType;
                    dbp.Direction = p.Direction;
                    dbp.Value = p.Value ?? DBNull.Value;
                    cmd.Parameters.Add(dbp);
                }
                connection.Open();
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    table.Load(reader);
                }
                // Output values are read only after the reader is disposed, because ADO.NET fills
                // them once the results are consumed.
                foreach (SqlParameter p in parameters ?? new SqlParameter[0])
                {
                    if (p.Direction != ParameterDirection.Input)
                    {
                        p.Value = cmd.Parameters[p.ParameterName].Value;
                    }
                }
            }
            return table;
        }
    }
}
