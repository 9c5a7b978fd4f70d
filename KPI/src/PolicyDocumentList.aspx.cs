/*
 * Lists policy documents 20 per page with a title search, paging through a PageingControl, and
 * deletion of checked rows for administrators. Every path goes through BindDatePolicyDocuments,
 * which queries one page, binds the repeater and passes the page index, page count and row count
 * to the paging control and its labels. The search text is read again from the title box on each
 * paging event, so paging keeps the current filter.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DataAccess.Models;
using DataAccess.Repository;
using DataAccess.Repository.Interface;
using System.Collections.Generic;

namespace KPI
{
    public partial class PolicyDocumentsList :BasePage
    {
        /// <summary>
        /// Created with the page instance, which ASP.NET creates for each request.
        /// </summary>
        private IPolicyDocuments ipd = new IMPPolicyDocument();
        //一个页面被加载
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoginUserInfo lu = KPISiteContext.Current.CurrentUser;
                if (lu != null)
                {
                    if (lu.RoleName == "administrators")
                    {
                        btnDeleteSelected.Visible = true;
                    }
                }
               
                // The first load shows page 1 unfiltered; the delete button is turned on only
                // here, for administrators, and otherwise keeps its markup visibility.
                BindDatePolicyDocuments(null, 1, 0, 0);
            }
        }
        // 通过条件  分页  绑定
        private void BindDatePolicyDocuments(string  keys, int pageindex, int PageCount, int rowCount)
        {
            
            //获取政策法规
            //每一个页面显示的最大记录数
            RPPolicyDocumentsList.DataSource = ipd.GetPolicyDocumentsListPageing(keys, 20, pageindex,out PageCount,out rowCount);

           RPPolicyDocumentsList.DataBind();

            // The PageCount and rowCount arguments are overwritten by the query's out values, so
            // callers pass 0 and PageingPar receives the repository's totals.
            PageingPar(pageindex, PageCount, rowCount);
        }
        //页面参数：第几页、总共多少页、总记录数
        private void PageingPar(int pageindex, int PageCount, int rowCount)
        {
            PageControlPD.PageIndex = pageindex;
            PageControlPD.PageCount =PageCount;
            PageControlPD.rowcount = rowCount;

           Literal lTotalRecords = PageControlPD.FindControl("lTotalRecords") as Literal;
            lTotalRecords.Text = "总记录: " + rowCount;


            Literal lPageIndex = PageControlPD.FindControl("lPageIndex") as Literal;
            lPageIndex.Text = pageindex.ToString();

            Literal lPageCount = PageControlPD.FindControl("lPageCount") as Literal;
            lPageCount.Text = PageCount.ToString();
        }
        //页面分页
        protected void PageControlPD_Indexchange(object sender, EventArgs e)
        {
            // A blank search box becomes null, meaning no filter, the same as on first load.
            string txt = string.IsNullOrWhiteSpace(txttitle.Text.Trim()) ? null : txttitle.Text.Trim();
            BindDatePolicyDocuments(txt, PageControlPD.PageIndex, 0, 0);
        }
        //按名称查询所有的政策法规文件
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            string txt = string.IsNullOrWhiteSpace(txttitle.Text.Trim()) ? null : txttitle.Text.Trim();

            BindDatePolicyDocuments(txt, 1, 0, 0);
        }
        //所以选中项目单元 删除选中项
        protected void btnDeleteSelected_Click(object sender, EventArgs e)
        {
            List<int> ids = new List<int>();
            if (RPPolicyDocumentsList.Items.Count > 0)
            {
                for (int i = 0; i < RPPolicyDocumentsList.Items.Count; i++)
                {
                    CheckBox chbSelect = RPPolicyDocumentsList.Items[i].FindControl("chbSelect") as CheckBox;
                    if (chbSelect.Checked)
                    {
                        // Each checkbox carries its document ID in a rel attribute, converted here
                        // to an int.
                        int pdid = Convert.ToInt32(chbSelect.Attributes["rel"]);//每一个Name映射这个条目的id号
                        ids.Add(pdid);
                    }
                }
            }

            if (ids.Count > 0)
            {
                if (ipd.DeletePolicyDocuments(ids))
                {
                    //第一个参数为空 表示没有查询条件  第二个参数为起始页
                    BindDatePolicyDocuments(null, 1, 0, 0);
                    // The list has just been rebound to page 1 with no filter, so any search in
                    // effect is dropped.
                    ShowMessage("删除成功.", false);
                }
                else
                {
                    ShowMessage("删除时遇到错误,请稍后再试或联系管理员.", true);
                }
            }
        }
    
    }
}
