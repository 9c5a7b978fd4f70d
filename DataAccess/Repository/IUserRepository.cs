using DataAccess.Models;
using System;
using System.Collections.Generic;
namespace DataAccess.Repository
{
    /// <summary>
    /// Contract for sign-in and profiles. ValidUser and ValidUserAndGetUser return the outcome text
    /// through msg. UpdateUser takes passwordReset explicitly because, as its own note says, a
    /// profile edit and a password reset cannot be told apart by the user's id. GetUser2 returns
    /// the user together with groups, and document recipients can be looked up by department id or
    /// by a list of group ids.
    /// </summary>
    public interface IUserRepository : IDisposable
    {
        /// <summary>
        /// 验证用户名与密码是否有效
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="pwd"></param>
        /// <param name="msg">返回消息</param>
        /// <returns></returns>
        bool ValidUser(string userName, string pwd, out string msg);
        /// <summary>
        /// 验证用户名与密码是否有效，并且返回用户对象
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="pwd"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        User ValidUserAndGetUser(string userName, string pwd, out string msg);
        /// <summary>
        /// 获取用户实体对象
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        User GetUser(string userName);
        /// <summary>
        /// 更新用户数据(只是给个人资料的修改使用,存在修改资料或重置密码,所以不能用个人的id是否为0来判断,现添加布尔类型参数进行判断)
        /// </summary>
        /// <param name="theUser">要更新的用户数据实体对象</param>
        /// <returns></returns>
        bool UpdateUser(User theUser, bool passwordReset);

        /// <summary>
        /// 获取用户（包括所属群组）
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        User2 GetUser2(string userName);

        /// <summary>
        /// 获取群组
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        Group GetGroupByName(string name);
        /// <summary>
        /// 获取部门中的文档接收人
        /// </summary>
        /// <param name="deptID"></param>
        /// <returns></returns>
        List<User2> GetDocRecieverByDept(int deptID);

        /// <summary>
        /// 根据组ID获取组内具有文档续约权限的人
        /// </summary>
        /// <param name="groupIDs"></param>
        /// <returns></returns>
        List<User2> GetDocRecieversByGroups(List<int> groupIDs);
    }
}
