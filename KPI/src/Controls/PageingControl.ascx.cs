/*
 * Provides a pager whose page size, current page, page count and row count live in view state, so
 * they survive postbacks and read as 0 until set. The host sets PageCount and rowcount and
 * subscribes to pageIndexchange. The previous, next and go-to buttons change PageIndex and raise
 * that event so the host can reload its data for the new page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
namespace KPI.Controls
{
    public partial class PageingControl : System.Web.UI.UserControl
    {
        /// <summary>
        /// Raised after PageIndex changes. The buttons update the page label and raise the event
        /// only when a handler is attached.
        /// </summary>
        public event EventHandler pageIndexchange;
        public  int PageSize
        {
            get 
            {
                return Convert.ToInt32(ViewState["PageSize"]);                 
            }
            set 
            {
                ViewState["PageSize"] = value; 
            }
        }
        public  int PageIndex
        {
            get 
            { 
                return Convert.ToInt32(ViewState["PageIndex"]); 
            }
            set 
            { 
                ViewState["PageIndex"] = value; 
            }
        }
         
        public  int PageCount
        {
            get 
            { 
                return Convert.ToInt32(ViewState["PageCount"]); 
            }
            set { ViewState["PageCount"] = value; 
        
            }
        }
 
        public int rowcount
        {
            get
            {
                return Convert.ToInt32(ViewState["rowcount"]);
            }
            set
            {
                ViewState["rowcount"] = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.PageIndex = 1;
                // These labels are filled only on the first request, so PageCount and rowcount
                // must already be set when this runs.
                lTotalRecords.Text = "总记录: " + rowcount;
                lPageCount.Text = this.PageCount.ToString();
            }
        }
        //上一页按钮
        protected void btnpre_Click(object sender, EventArgs e)
        {
            // Page 1 is the floor, so a previous click there does nothing.
            if (PageIndex > 1)
            {
                PageIndex -= 1;
                if (pageIndexchange != null)
                {
                    lPageIndex.Text = PageIndex.ToString();
                    this.pageIndexchange(sender, e);
                }
            }
        }
        //下一页按钮
        protected void btnnext_Click(object sender, EventArgs e)
        {
            // Stops at PageCount; with PageCount 0, the next button never moves.
            if (PageIndex < PageCount)
            {
                PageIndex += 1;
                if (pageIndexchange != null)
                {
                    lPageIndex.Text = PageIndex.ToString();
                    this.pageIndexchange(sender, e);
                }
            }
        }
        //跳转到指定页
        protected void lbtnGotoPage_Click(object sender, EventArgs e)
        {
            int goPage=1;
            // Accepts one to nine digits only, which keeps the parsed value within the int range
            // and rejects signs and inner spaces.
            string pattern=@"^\d{1,9}$";
            if (txtGotoPage.Text.Trim() != "")
            {
                if (!Regex.IsMatch(txtGotoPage.Text.Trim(), pattern))
                {
                    goPage = 1;
                }
                else
                {
                    goPage = Convert.ToInt32(txtGotoPage.Text.Trim());
                }
            }
            // Text that is blank or not 1 to 9 digits falls back to page 1. The page is then used
            // only if it lies within 1..PageCount: with PageCount 5, "7" and "0" change nothing,
            // while "abc" goes to page 1.
            if (goPage > 0 && goPage <= PageCount)
            {
                if (pageIndexchange != null)
                {
                    this.PageIndex = goPage;
                    lPageIndex.Text = PageIndex.ToString();
                    this.pageIndexchange(sender, e);
                }
            }
        }
    }
}
