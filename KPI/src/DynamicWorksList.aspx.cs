/*
 * Lists work news items twenty per page with an optional title keyword search, and offers
 * administrators deletion of checked rows. Every bind path goes through BindWorkNews, which
 * fetches one page from the repository and pushes the page index, page count and row count into
 * the paging control and its labels. Searching resets to page 1, paging keeps the keyword
 * currently in the text box, and a successful delete rebinds page 1 with no keyword.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess;
using DataAccess.Models;
using DataAccess.Repository.Interface;
using DataAccess.Repository;

namespace KPI
{
    public partial class DynamicWorksList : BasePage
    {
        IDynamicWorkRepository idwr= new DynamicWorkRepository();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoginUserInfo TheCurrentLoginUser = KPISiteContext.Current.CurrentUser;
                if (null != TheCurrentLoginUser && TheCurrentLoginUser.RoleName == "administrators")
                {
                    // The delete button is made visible only for a logged-in administrators user,
                    // and only on first load.
                    btnDeleteSelected.Visible = true;
                }
                BindWorkNews(null, 1, 0, 0);
            }
        }

        /// <summary>
        /// PageCount and rowCount arrive as placeholder zeros; the repository's out values
        /// overwrite them before PageingPar uses them. Page size is fixed at 20.
        /// </summary>
        private void BindWorkNews(string keys, int pageindex, int PageCount, int rowCount)
        {
            RPPolicyDocumentsList.DataSource = idwr.GetWorkNewsListPageing(keys, 20, pageindex, out PageCount, out rowCount);
            RPPolicyDocumentsList.DataBind();
            PageingPar(pageindex, PageCount, rowCount);
        }

        private void PageingPar(int pageindex, int PageCount, int rowCount)
        {
            PageControlPD.PageIndex = pageindex;
            PageControlPD.PageCount = PageCount;
            PageControlPD.rowcount = rowCount;
            // These labels are looked up by id inside the paging control, so its markup must
            // contain them; otherwise the cast gives null and setting Text throws.
            Literal lTotalRecords = PageControlPD.FindControl("lTotalRecords") as Literal;
            lTotalRecords.Text = "总记录: " + rowCount;
            Literal lPageIndex = PageControlPD.FindControl("lPageIndex") as Literal;
            lPageIndex.Text = pageindex.ToString();
            Literal lPageCount = PageControlPD.FindControl("lPageCount") as Literal;
            lPageCount.Text = PageCount.ToString();
        }

       

        protected void PageControlPD_Indexchange(object sender, EventArgs e)
        {
            // A blank or whitespace-only keyword is passed as null, so the repository applies no
            // title filter.
            BindWorkNews(string.IsNullOrWhiteSpace(txttitle.Text.Trim()) ? null : txttitle.Text.Trim(), PageControlPD.PageIndex, 0, 0);
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindWorkNews(string.IsNullOrWhiteSpace(txttitle.Text.Trim()) ? null : txttitle.Text.Trim(), 1, 0, 0);
        }

        protected void btnDeleteSelected_Click(object sender, EventArgs e)
        {
            List<int> totalToBeDeleted = new List<int>();
            if (RPPolicyDocumentsList.Items.Count > 0)
            {
                for (int i = 0; i < RPPolicyDocumentsList.Items.Count; i++)
                {
                    // Each row's checkbox carries the record id in its rel attribute, and every
                    // checked row adds that id to the list.
                    CheckBox chbSelect = (CheckBox)RPPolicyDocumentsList.Items[i].FindControl("chbSelect");
                    if (chbSelect.Checked)
                    {
                        int itemID = Convert.ToInt32(chbSelect.Attributes["rel"]);
                        totalToBeDeleted.Add(itemID);
                    }
                }
            }

            // When no row is checked, nothing happens and no message is shown.
            if (totalToBeDeleted.Count > 0)
            {
                // All selected ids go to the repository in a single call. On success the list goes
                // back to page 1 unfiltered; on failure the current rows stay and an error message
                // is shown.
                if (idwr.DeleteWorkNews(totalToBeDeleted))
                {
                    BindWorkNews(null, 1, 0, 0);
                    ShowMessage("删除成功.");
                }
                else
                {
                    ShowMessage("删除时遇到错误,请稍后再试或联系管理员.", true);
                }
            }
        }
    }
}
