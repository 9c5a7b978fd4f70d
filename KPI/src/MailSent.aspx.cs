/*
 * Lists mail sent by the logged-in user, twenty rows per page, with an attachment icon,
 * previous/next/go-to paging and deletion of checked rows. The page number survives postbacks in
 * view state; the loaded rows and the total count are fields that every DataSource read refreshes
 * from the repository. Click handlers adjust PageIndex and may clear _DataSource, and
 * Page_PreRender then loads rows if needed, binds the ListView and sets the pager labels and
 * buttons. Page_Init sends anonymous users to the login page and two roles to a no-permission
 * page.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DataAccess.Repository;
using DataAccess.Models;
namespace KPI
{
    public partial class MailSent : BasePage
    {
        /// <summary>
        /// Created on first use and disposed in Page_Unload, one per request.
        /// </summary>
        private IMailRepository _MailRepository;
        /// <summary>
        /// Rows loaded for the current page in this request; null before the first query and after
        /// a clamp drops them.
        /// </summary>
        private List<DataAccess.Models.MailMessage> _DataSource;
        /// <summary>
        /// Valid only after a query in this request, because DataSource is the only writer.
        /// </summary>
        private int _TotalRecords;
        public int PageIndex
        {
            get
            {
                // A missing view-state entry stands for page 1.
                if (ViewState["PageIndex"] == null)
                {
                    return 1;
                }
                else
                {
                    return int.Parse(ViewState["PageIndex"].ToString());
                }
            }
            set { ViewState["PageIndex"] = value; }
        }
        public int TotalRecords
        {
            get { return _TotalRecords; }
            set
            {
                _TotalRecords = value;
            }
        }
        public int TotalPages
        {
            get
            {
                // With nothing loaded, this read runs the query that sets TotalRecords.
                List<DataAccess.Models.MailMessage> listmy = _DataSource == null ? DataSource : _DataSource;
                if (listmy == null)
                {
                    return 0;
                }
                else
                {
                    int recordcount = this.TotalRecords;
                    int totalpages = 1;
                    if (recordcount > this.PageSize)
                    {
                        totalpages = 1;
                    }
                    // Pages are the record count over 20, rounded up: 19 records give 1, 40 give
                    // 2, 45 give 3, and 0 give 0.
                    if (recordcount % this.PageSize == 0)
                    {
                        totalpages = recordcount / this.PageSize;
                    }
                    if (recordcount % this.PageSize > 0)
                    {
                        totalpages = recordcount / this.PageSize + 1;
                    }
                    return totalpages;
                }
            }
        }
        public int PageSize
        {
            get
            {
                return 20;
            }
        }
        public List<DataAccess.Models.MailMessage> DataSource
        {
            get
            {
                int pageindex = this.PageIndex;
                int rowcount = 0;
                int pagesize = this.PageSize;
                if (_MailRepository == null)
                {
                    _MailRepository = new MailRepository();
                }
                // Each read queries the repository again for the current PageIndex.
                _DataSource = _MailRepository.GetSendedMailList(this.TheCurrentLoginUser.UserName, pageindex, pagesize, out rowcount);
                this.TotalRecords = rowcount;
                return _DataSource;
            }
        }
        protected void Page_Init(object sender, EventArgs e)
        {
            // A one-argument Response.Redirect ends the response, so the role check never sees a
            // null user.
            if (this.TheCurrentLoginUser == null)
            {
                Response.Redirect("~/Login.aspx");
            }
            // Redirecting these roles at Init keeps them from reaching any query or handler.
            if (this.TheCurrentLoginUser.RoleName.Equals("visitors") || this.TheCurrentLoginUser.RoleName.Equals("supervisitors"))
            {
                Response.Redirect("~/NoPermission.aspx");
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding waits for Page_PreRender so paging and deletions from this postback are
            // shown.
            if (!IsPostBack)
            {
            }
        }
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            List<int> listids = new List<int>();

            foreach (var item in listMails.Items)
            {
                CheckBox chb = item.FindControl("chbSelect") as CheckBox;
                if (chb.Checked)
                {
                    // The key comes from DataKeys at the item's DataItemIndex, its place in the
                    // bound page.
                    int mailid = Convert.ToInt32(listMails.DataKeys[item.DataItemIndex].Value);
                    listids.Add(mailid);
                }
            }
            if (listids.Count > 0)
            {
                if (_MailRepository == null)
                {
                    _MailRepository = new MailRepository();
                }
                string staff = this.TheCurrentLoginUser.UserName;
                // Deletes the checked IDs for this user name; ShowMessage is passed false on
                // success and true on failure. Page_PreRender then queries again, so deleted rows
                // drop out.
                if (_MailRepository.DeleteSendMail(listids, staff))
                {
                    ShowMessage("删除成功.", false);
                }
                else
                {
                    ShowMessage("删除时遇到错误,请稍后再试或联系管理员.", true);
                }
            }
        }
        protected void listMails_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            if (e.Item.DataItem != null)
            {
                DataAccess.Models.MailMessage msg = e.Item.DataItem as DataAccess.Models.MailMessage;
                if (msg != null)
                {
                    Label lSubject = e.Item.FindControl("lMailSubject") as Label;
                    Literal lReciever = e.Item.FindControl("lMailReciver") as Literal;
                    Literal lCreateTime = e.Item.FindControl("lMailCreateTime") as Literal;
                    Literal lContent = e.Item.FindControl("lMailContent") as Literal;
                    HyperLink hlMail = e.Item.FindControl("hlMailDetail") as HyperLink;
                    Image imgAtt = e.Item.FindControl("imgMailAtt") as Image;
                    // Subjects over 26 characters show as their first 25 plus "...", 28 characters
                    // in all.
                    lSubject.Text = HttpUtility.HtmlEncode(msg.MailSubject.Length > 26 ? msg.MailSubject.Substring(0, 25) + "..." : msg.MailSubject);
                    lReciever.Text = HttpUtility.HtmlEncode(msg.MailRecievers != null ? msg.MailRecievers : string.Empty);

                    // Content is stripped of tags and decoded so the cut counts visible
                    // characters; text over 30 characters keeps its first 29 plus "..." and is
                    // encoded again for output.
                    string temp = HttpUtility.HtmlDecode(CommonHelper.HtmlStripTags(msg.MailContent));
                    lContent.Text = HttpUtility.HtmlEncode(temp.Length > 30 ? temp.Substring(0, 29) + "..." : temp);
                    // Reads CreatedTime.Value directly, so CreatedTime must have a value.
                    lCreateTime.Text = msg.CreatedTime.Value.ToString("yyyy-MM-dd HH:mm");
                    hlMail.NavigateUrl = "~/MailDetail.aspx?id=" + msg.MailID.ToString();
                    // A null or blank MailAttFile hides the icon; only non-blank text shows it.
                    if (msg.MailAttFile == null)
                    {
                        imgAtt.Visible = false;
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(msg.MailAttFile))
                        {
                            imgAtt.Visible = false;
                        }
                        else
                        {
                            imgAtt.Visible = true;
                        }
                    }
                }
            }
        }
        protected void lbtnPaging_Click(object sender, EventArgs e)
        {
            int goPage;
            if (((LinkButton)sender).CommandArgument.Equals("pre"))
            {
                // Page 1 is the floor; the box is then set to the new index.
                PageIndex = PageIndex - 1;
                if (PageIndex < 1)
                {
                    PageIndex = 1;
                }
                txtGotoPage.Text = this.PageIndex.ToString();
            }
            else if (((LinkButton)sender).CommandArgument.Equals("next"))
            {
                PageIndex = PageIndex + 1;
                // TotalPages queries the index after the increment; the index is then clamped to
                // the last page and the out-of-range rows are dropped.
                if (PageIndex > this.TotalPages)
                {
                    PageIndex = TotalPages;
                    _DataSource = null;
                }
                txtGotoPage.Text = this.PageIndex.ToString();
            }
            else if (((LinkButton)sender).CommandArgument.Equals("goto"))
            {
                goPage = PageIndex;
                // A failed parse gives goPage 0, so non-numeric input, like zero or a negative
                // number, leaves the page unchanged.
                if (int.TryParse(txtGotoPage.Text.Trim(), out goPage))
                {

                    if (goPage > 0)
                    {
                        this.PageIndex = goPage;
                        // Comparing with TotalPages queries the requested page and keeps its rows
                        // when it exists; requesting page 6 of 2 sets the index and the box to 2
                        // and drops the rows so page 2 is refetched.
                        if (goPage > this.TotalPages)
                        {
                            this.PageIndex = TotalPages;
                            txtGotoPage.Text = this.PageIndex.ToString();
                            _DataSource = null;
                        }
                    }
                }
            }
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Ensures rows are loaded once, so BindData and TotalPages reuse them.
            List<DataAccess.Models.MailMessage> listmy = _DataSource == null ? DataSource : _DataSource;
            BindData();
            int pageindex = this.PageIndex;
            int pagecount = this.TotalPages;

            // With no pages, 0 is shown as the current page.
            lPageIndex.Text = pagecount > 0 ? pageindex.ToString() : "0";
            lPageCount.Text = pagecount.ToString();
            lTotalRecords.Text = "总记录: " + this.TotalRecords.ToString();
            // Previous needs 1 < index <= page count and next needs index < page count; on page 1
            // of 3, only next is enabled.
            lbtnPrePage.Enabled = pageindex > 1 && !(pageindex > pagecount) ? true : false;
            lbtnNextPage.Enabled = pageindex < pagecount ? true : false;
            if (!lbtnPrePage.Enabled)
            {
                lbtnPrePage.CssClass = "disable";
            }
            else
            {
                lbtnPrePage.CssClass = string.Empty;
            }
            if (!lbtnNextPage.Enabled)
            {
                lbtnNextPage.CssClass = "disable";
            }
            else
            {
                lbtnNextPage.CssClass = string.Empty;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            // Only a repository created in this request by DataSource or a delete is disposed.
            if (_MailRepository != null)
            {
                _MailRepository.Dispose();
            }
        }
        private void BindData()
        {
            // Uses the rows already held; otherwise it queries the current page.
            List<DataAccess.Models.MailMessage> listmy = _DataSource == null ? DataSource : _DataSource;
            listMails.DataSource = listmy;
            listMails.DataBind();
        }
    }
}
