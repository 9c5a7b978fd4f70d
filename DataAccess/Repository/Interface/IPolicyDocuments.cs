using DataAccess.Models;
using System.Collections.Generic;

namespace DataAccess.Repository.Interface
{
    /// <summary>
    /// Contract for policy documents, shaped like the work news one: create, edit, detail by id,
    /// delete by id list and a keyword search whose paging returns PageCount and rowCount as out
    /// values. PageSize precedes PageIndex, unlike the mail repository's paged lists, so positional
    /// calls must keep this order.
    /// </summary>
    public interface IPolicyDocuments
    {
        /// <summary>
        /// 创建PolicyDocuments
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        bool CreatePolicyDocument(PolicyDocuments p);

        /// <summary>
        /// 编辑PolicyDocuments
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        bool EditPolicyDocument(PolicyDocuments p);

        /// <summary>
        /// 获取PolicyDocuments
        /// </summary>
        /// <param name="keys"></param>
        /// <param name="PageSize"></param>
        /// <param name="PageIndex"></param>
        /// <param name="PageCount"></param>
        /// <param name="rowCount"></param>
        /// <returns></returns>
        IList<PolicyDocuments> GetPolicyDocumentsListPageing(string keys, int PageSize, int PageIndex, out int PageCount, out int rowCount);

        /// <summary>
        /// 获取PolicyDocuments详细
        /// </summary>
        /// <param name="pdid"></param>
        /// <returns></returns>
        PolicyDocuments GetDetailPolicyDocuments(int pdid);

        /// <summary>
        /// 删除PolicyDocuments
        /// </summary>
        /// <param name="pdIDs"></param>
        /// <returns></returns>
        bool DeletePolicyDocuments(List<int> pdIDs);
    }
}
