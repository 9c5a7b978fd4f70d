using System;
using System.ComponentModel.DataAnnotations;

namespace DataAccess.Models
{
    /// <summary>
    /// This maps to a table named PolicyDocuments, because the context turns off pluralizing.
    /// </summary>
    public sealed class PolicyDocuments
    {
        ///<summary>
        /// 政策文档ID
        ///</summary>
        [Key]
        public int PolicyDocumentID { get; set; }


        /// <summary>
        /// A null title fails validation on SaveChanges, and the column is created as non-nullable.
        /// </summary>
        [Required(ErrorMessage ="标题不能为空")]
        public string PolicyDocumentTitle { set; get; }

        ///<summary>
        ///政策文档内容
        ///</summary>
        public string PolicyDocumentContent { get; set; }

        ///<summary>
        ///政策文档添加时间
        ///</summary>
        public DateTime? PolicyDocumentAddTime { get; set; }

        ///<summary>
        ///政策文档修改时间
        ///</summary>
        public DateTime? PolicyDocumentModifyTime { get; set; }

        ///<summary>
        ///预留的字段1
        ///</summary>
        public string PolicyDocumentAtt1 { get; set; }

        ///<summary>
        ///预留的字段2
        ///</summary>
        public string PolicyDocumentAtt2 { get; set; }

        ///<summary>
        ///预留的字段3
        ///</summary>
        public string PolicyDocumentAtt3 { get; set; }

    }
}
