/*
 * Reads and updates user accounts and groups through one KPIDbContext that lives as long as the
 * repository instance. User and Group lookups use LINQ over the context's sets. User2 records come
 * from stored procedures run on the context's own connection, and each row is mapped by
 * GetUser2FromReader. ValidUser compares the encrypted password with the stored one, and
 * ValidUserAndGetUser loads the entity only after that check passes. GetDocRecieversByGroups calls
 * the department query once per ID, and Dispose releases the shared context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccess.Models;
using System.Data.Common;
using System.Data;

namespace DataAccess.Repository
{
    public class UserRepository:IUserRepository
    {
        /// <summary>
        /// Every method in the repository runs against this single context and its connection, and
        /// Dispose is what releases them.
        /// </summary>
        private KPIDbContext _KPIDBContext = new KPIDbContext();
       

        /// <summary>
        /// Maps the reader's current row by column name, so column order does not matter, unknown
        /// columns are ignored and missing columns leave the User2 defaults. NULL becomes an empty
        /// string or 0, except ID, which is converted without a DBNull check.
        /// </summary>
        private User2 GetUser2FromReader(DbDataReader rd)
        {
            // A null reader yields null, which GetDocRecieverByDept checks before adding to its
            // list.
            User2 user = null;
            if (rd != null)
            {
                user = new User2();
                for (int i = 0; i < rd.FieldCount; i++)
                {
                    // String switch matching is case-sensitive, so a column named "id" or
                    // "UserName" falls to default and its value is left unset.
                    switch (rd.GetName(i))
                    {
                        case "ID":
                            user.ID = Convert.ToInt32(rd[rd.GetName(i)]);
                            break;
                        case "Username":
                            user.UserName = rd[rd.GetName(i)] == DBNull.Value ? string.Empty : Convert.ToString(rd[rd.GetName(i)]);
                            break;
                        case "C_Name":
                            user.UserCName = rd[rd.GetName(i)] == DBNull.Value ? string.Empty : Convert.ToString(rd[rd.GetName(i)]);
                            break;
                        case "DeptId":
                            user.DeptId = rd[rd.GetName(i)] == DBNull.Value ? 0 : Convert.ToInt32(rd[rd.GetName(i)]);
                            break;
                        case "IsDocReceiver":
                            user.IsDocReceiver = rd[rd.GetName(i)] == DBNull.Value ? 0 : Convert.ToInt32(rd[rd.GetName(i)]);
                            break;
                        case "MobileNO":
                            user.MobileNO = rd[rd.GetName(i)] == DBNull.Value ? string.Empty : Convert.ToString(rd[rd.GetName(i)]);
                            break;
                        case "SectionOfficeID":
                            user.SectionOfficeID = rd[rd.GetName(i)] == DBNull.Value ? 0 :Convert.ToInt32(rd[rd.GetName(i)]);
                            break;
                        case "Address":
                            user.Address = rd[rd.GetName(i)] == DBNull.Value ? string.Empty : Convert.ToString(rd[rd.GetName(i)]);
                            break;
                        case "DeptName":
                            user.DeptName = rd[rd.GetName(i)] == DBNull.Value ? string.Empty : Convert.ToString(rd[rd.GetName(i)]);
                            break;
                        default:
                            break;
                    }
                }
            }
            return user;

        }

        public void Dispose()
        {
            if (_KPIDBContext != null)
            {
                _KPIDBContext.Dispose();
            }
        }

        /// <summary>
        /// Returns true only when the user name exists and the encrypted password matches. msg says
        /// which check failed. A blank user name returns false with an empty msg. The first count
        /// query is what separates an unknown user from a wrong password.
        /// </summary>
        public bool ValidUser(string userName, string pwd, out string msg)
        {
            bool res = false;

            msg = string.Empty;
           
            if (!string.IsNullOrWhiteSpace(userName))
            {
                try
                {
                    // The stored password is compared in encrypted form. A match depends on
                    // Encrypt giving the same text it gave when the password was saved, as
                    // UpdateUser does on reset.
                    string encryptPwd = CommonHelper.Encrypt(pwd);
                    if (_KPIDBContext.User.Count(u => u.UserName == userName) > 0)
                    {
                        //验证密码
                        if (_KPIDBContext.User.Count(u=>u.UserName==userName && u.Password==encryptPwd)>0)
                        {
                            res = true;
                        }
                        else
                        {
                            msg = "密码不正确";
                        }
                       
                    }
                    else
                    {
                        msg = "用户名不存在";
                     }
                   
                }
                catch
                {
                    throw;
                }
            }



            return res;
        }

        /// <summary>
        /// Returns the first user with that exact name, or null when none matches or the name is
        /// blank.
        /// </summary>
        public User GetUser(string userName)
        {
            User theUser=null;
            if (!string.IsNullOrWhiteSpace(userName))
            {
                try
                {
                    theUser = _KPIDBContext.User.FirstOrDefault(u => u.UserName == userName);
                }
                catch
                {
                    throw;
                }
            }
            return theUser;

        }

        /// <summary>
        /// A blank name returns null with an empty msg. Otherwise ValidUser sets msg, and the user
        /// is loaded with a second query only after validation succeeds.
        /// </summary>
        public User ValidUserAndGetUser(string userName, string pwd, out string msg)
        {
            User theUser = null;
            msg = string.Empty;
            if (!string.IsNullOrWhiteSpace(userName))
            {  
                    if (ValidUser(userName, pwd, out msg))
                    {
                        theUser = GetUser(userName);
                    }
                
            }

            return theUser;
        }

        /// <summary>
        /// Returns false unless theUser has a positive UserID that exists in the database.
        /// SetValues copies every scalar property of theUser onto the tracked row, so the caller
        /// must pass a fully populated object, not just the changed fields. The passed object is
        /// modified: its Password and ModifyTime are replaced before saving.
        /// </summary>
        public bool UpdateUser(User theUser, bool passwordReset)
        {
            bool res = false;
            if (theUser != null && theUser.UserID >0)
            {
                try
                {
                    User dbUser = _KPIDBContext.User.Find(theUser.UserID);
                    if (dbUser != null)
                    {
                        // Without a reset, the stored, already encrypted password is copied back
                        // so it is neither blanked nor encrypted a second time. With a reset,
                        // theUser.Password must hold plain text.
                        if (!passwordReset)
                        {
                            theUser.Password = dbUser.Password;
                        }
                        else
                        {
                            theUser.Password = CommonHelper.Encrypt(theUser.Password);
                        }
                        // Local server time, not UTC.
                        theUser.ModifyTime = DateTime.Now;
                            // Property values are matched by name onto the entity the context
                            // already tracks. SaveChanges then writes only the columns whose
                            // values differ.
                            _KPIDBContext.Entry(dbUser).CurrentValues.SetValues(theUser);
                            _KPIDBContext.SaveChanges();
                            res = true;
                     
                    }
                }
                catch
                {
                    throw;
                }
            }
            return res;
        }

        public User2 GetUser2(string userName)
        {
            User2 user = null;
            if (!string.IsNullOrWhiteSpace(userName))
            {
                DbDataReader rd = null;
                try
                {

                    // Runs database initialization before the raw connection is used. Passing
                    // false skips it if it has already run for this context.
                    _KPIDBContext.Database.Initialize(false);
                    DbCommand cmd = _KPIDBContext.Database.Connection.CreateCommand();
                    cmd.CommandText = "KPI_GetUser2";
                    cmd.CommandType = CommandType.StoredProcedure;

                    DbParameter pUserName = cmd.CreateParameter();
                    pUserName.DbType = DbType.String;
                    pUserName.Direction = ParameterDirection.Input;
                    pUserName.ParameterName = "@USERNAME";
                    pUserName.Value = userName;

                    cmd.Parameters.Add(pUserName);
                   
                    // The shared connection may still be open from an earlier call on this
                    // context, and calling Open on an open connection throws, so it is opened only
                    // when needed.
                    if (_KPIDBContext.Database.Connection.State != ConnectionState.Open)
                    {
                        _KPIDBContext.Database.Connection.Open();
                    }
                    rd = cmd.ExecuteReader();
                    if (rd.Read())
                    {
                        user = GetUser2FromReader(rd);
                    }
                    // The reader is closed before returning so the same connection can run the
                    // next command or query.
                    if (!rd.IsClosed)
                    {
                        rd.Close();
                    }

               
                }
                catch
                {
                    throw;
                }
            }
            return user;
        }

        public Group GetGroupByName(string name)
        {
            Group theGroup = null;
            if (!string.IsNullOrWhiteSpace(name))
            {
                try
                {
                    theGroup = _KPIDBContext.Group.FirstOrDefault(g => g.GroupName == name);
                }
                catch
                {
                    throw;
                }
            }
            return theGroup;
        }

        /// <summary>
        /// Runs KPI_GetDocRecieverByDept for one department and maps every row. A non-positive
        /// deptID, or a department with no rows, yields null rather than an empty list.
        /// </summary>
        public List<User2> GetDocRecieverByDept(int deptID)
        {
            List<User2> res = null;
            if (deptID > 0)
            {
                User2 user = null;
                DbDataReader rd = null;
                try
                {


                    _KPIDBContext.Database.Initialize(false);
                    DbCommand cmd = _KPIDBContext.Database.Connection.CreateCommand();
                    cmd.CommandText = "KPI_GetDocRecieverByDept";
                    cmd.CommandType = CommandType.StoredProcedure;

                    DbParameter pDeptID = cmd.CreateParameter();
                    pDeptID.DbType = DbType.Int32;
                    pDeptID.Direction = ParameterDirection.Input;
                    pDeptID.ParameterName = "@DEPTID";
                    pDeptID.Value = deptID;



                    cmd.Parameters.Add(pDeptID);

                    if (_KPIDBContext.Database.Connection.State != ConnectionState.Open)
                    {
                        _KPIDBContext.Database.Connection.Open();
                    }
                    rd = cmd.ExecuteReader();
                    while (rd.Read())
                    {
                        user = GetUser2FromReader(rd);
                        if (user != null)
                        {
                            if (res == null)
                            {
                                res = new List<User2>();
                            }
                            res.Add(user);
                        }

                    }
                    if (!rd.IsClosed)
                    {
                        rd.Close();
                    }
                }
                catch
                {
                    throw;
                }
            }
            return res;
        }

        /// <summary>
        /// Null or empty input returns null. Otherwise the result is a list, possibly empty. IDs
        /// with no receivers, or IDs that are not positive, add nothing because
        /// GetDocRecieverByDept returns null for them.
        /// </summary>
        public List<User2> GetDocRecieversByGroups(List<int> groupIDs)
        {
            List<User2>datasource=null;
            if (groupIDs != null && groupIDs.Count > 0)
            {
                datasource = new List<User2>();
                try
                {
                    List<User2> users = null;
                    // No de-duplication is done. For example, groupIDs [3, 3] returns each
                    // receiver of department 3 twice, and a user returned for two different IDs
                    // also appears twice.
                    foreach (int groupID in groupIDs)
                    {
                        //由group为机构
                        users = GetDocRecieverByDept(groupID);
                        if (users != null && users.Count > 0)
                        {
                            datasource.AddRange(users);
                        }
                    }
                }
                catch { throw; }
            }
            return datasource;
        }
    }
}
