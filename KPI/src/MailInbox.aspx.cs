/*
 * Lists mail received by the logged-in user, twenty rows per page, with a read/unread marker, an
 * attachment icon, previous/next/go-to paging and bulk delete of checked rows. PageIndex is kept
 * in view state, while the page's rows and the total count are fields refreshed whenever
 * DataSource runs the repository query. Click handlers change PageIndex and may clear _DataSource;
 * Page_PreRender then loads rows if none are held, binds the ListView and sets the pager.
 * Page_Init turns away anonymous users and two roles before any of this runs.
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
    public partial class MailInbox : BasePage
    {
        /// <summary>
        /// Created on first use and disposed in Page_Unload, so one repository serves the whole
        /// request.
        /// </summary>
        private IMailRepository _MailRepository;
        /// <summary>
        /// The page of rows loaded in this request; null until a query runs or after a clamp drops
        /// out-of-range rows.
        /// </summary>
        private List<DataAccess.Models.MailMessage> _DataSource;
        /// <summary>
        /// Set only by DataSource, so it holds a real count only after a query in this request.
        /// </summary>
        private int _TotalRecords;
        public int PageIndex
        {
            get
            {
                // A missing value means page 1. Stored values come from the int setter and parse
                // back.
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
                // When nothing is loaded, this read runs the query that also fills TotalRecords.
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
                    // Rounds the record count up to whole pages of 20: 20 records give 1 page, 21
                    // give 2, and 0 give 0.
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
                // Every read queries again for the current PageIndex and overwrites both
                // _DataSource and TotalRecords.
                _DataSource = _MailRepository.GetRecievedMailList(this.TheCurrentLoginUser.UserName, pageindex, pagesize, out rowcount);
                this.TotalRecords = rowcount;
                return _DataSource;

            }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            // The one-argument Response.Redirect ends the response, so a null user never reaches
            // the RoleName check.
            if (this.TheCurrentLoginUser == null)
            {
                Response.Redirect("~/Login.aspx");
            }
            // The "visitors" and "supervisitors" roles are redirected during Init, before any mail
            // is queried.
            if (this.TheCurrentLoginUser.RoleName.Equals("visitors") || this.TheCurrentLoginUser.RoleName.Equals("supervisitors"))
            {
                Response.Redirect("~/NoPermission.aspx");
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding is left to Page_PreRender so it follows any paging or deletion in this
            // postback.
            if (!IsPostBack)
            {
            }
        }

        //批量删除按钮
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            List<int> listids = new List<int>();

            foreach (var item in listMails.Items)
            {
                CheckBox chb = item.FindControl("chbSelect") as CheckBox;
                if (chb.Checked)
                {
                    // The key is looked up through the item's DataItemIndex, its position in the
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
                // Deletes only the checked IDs for this user name; ShowMessage receives false on
                // success and true on failure. No rows are loaded in this postback, so
                // Page_PreRender queries the page again and the deleted rows disappear.
                if (_MailRepository.DeleteInboxMail(listids, staff))
                {
                    ShowMessage("删除成功.", false);
                }
                else
                {
                    ShowMessage("删除时遇到错误,请稍后再试或联系管理员.", true);
                }
            }
        }
        //翻页按钮
        protected void lbtnPaging_Click(object sender, EventArgs e)
        {
            int goPage;
            if (((LinkButton)sender).CommandArgument.Equals("pre"))
            {
                // Page 1 is the floor; the go-to box then shows the new index.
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
                // TotalPages runs the query for the index already incremented, which may be past
                // the end; the index is then clamped back to the last page, whose rows PreRender
                // fetches again.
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
                // A failed parse sets goPage to 0, so non-numeric text, like 0 or a negative
                // number, leaves the page unchanged.
                if (int.TryParse(txtGotoPage.Text.Trim(), out goPage))
                {

                    if (goPage > 0)
                    {
                        this.PageIndex = goPage;
                        // TotalPages queries the requested page here, and those rows are kept when
                        // the page is in range. When it is beyond the end, for example 12 with 4
                        // pages, the index becomes 4, the box shows 4 and the rows are dropped.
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
        protected void listMails_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            if (e.Item.DataItem != null)
            {
                DataAccess.Models.MailMessage msg = e.Item.DataItem as DataAccess.Models.MailMessage;
                if (msg != null)
                {
                    Label lSubject = e.Item.FindControl("lMailSubject") as Label;
                    Literal lSender = e.Item.FindControl("lMailSender") as Literal;
                    Literal lSentTime = e.Item.FindControl("lMailSentTime") as Literal;
                    Literal lContent = e.Item.FindControl("lMailContent") as Literal;
                    Label lReadInfo = e.Item.FindControl("lMailIsRead") as Label;
                    HyperLink hlMail = e.Item.FindControl("hlMailDetail") as HyperLink;
                    Image imgAtt = e.Item.FindControl("imgMailAtt") as Image;
                    // Subjects longer than 26 characters show their first 25 plus "..."; a
                    // 30-character subject shows as 28.
                    lSubject.Text = HttpUtility.HtmlEncode(msg.MailSubject.Length > 26 ? msg.MailSubject.Substring(0, 25) + "..." : msg.MailSubject);
                    // A null sender shows as empty text.
                    lSender.Text = HttpUtility.HtmlEncode(msg.MailFrom != null ? msg.MailFrom : string.Empty);
                    // Stripping tags and decoding entities before the 30-character cut makes it
                    // count visible text; the result is encoded again for output, and longer
                    // content keeps its first 29 characters plus "...".
                    string temp = HttpUtility.HtmlDecode(CommonHelper.HtmlStripTags(msg.MailContent));
                    lContent.Text = HttpUtility.HtmlEncode(temp.Length > 30 ? temp.Substring(0, 29) + "..." : temp);
                    lSentTime.Text = msg.MailSendTime.ToString("yyyy-MM-dd HH:mm");
                    hlMail.NavigateUrl = "~/MailDetail.aspx?id=" + msg.MailID.ToString();
                    // Each row starts as unread in bold. Only when the first ListMailReciever
                    // entry has IsRead equal to 1 does it switch to the read label in normal
                    // weight, so a row with no receiver entries stays unread.
                    lReadInfo.Text = "未读";
                    lReadInfo.Font.Bold = true;
                    lSubject.Font.Bold = true;
                    if (msg.ListMailReciever != null && msg.ListMailReciever.Count > 0)
                    {
                        if (msg.ListMailReciever[0].IsRead == 1)
                        {
                            lReadInfo.Text = "已读";
                            lReadInfo.Font.Bold = false;
                            lSubject.Font.Bold = false;
                        }
                    }
                    // The attachment icon is visible only for a non-blank MailAttFile.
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

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Ensures rows are loaded, so BindData and TotalPages below reuse them instead of
            // querying again.
            List<DataAccess.Models.MailMessage> listmy = _DataSource == null ? DataSource : _DataSource;
            BindData();
            int pageindex = this.PageIndex;
            int pagecount = this.TotalPages;

            // Shows 0 as the current page when there are no pages.
            lPageIndex.Text = pagecount > 0 ? pageindex.ToString() : "0";
            lPageCount.Text = pagecount.ToString();
            lTotalRecords.Text = "总记录: " + this.TotalRecords.ToString();
            // Previous requires 1 < index <= page count and next requires index < page count; page
            // 1 of 1 disables both.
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
            // Disposes only a repository created during this request by DataSource or a delete.
            if (_MailRepository != null)
            {
                _MailRepository.Dispose();
            }
        }

        private void BindData()
        {
            // Uses the loaded rows when present; otherwise it queries the current page.
            List<DataAccess.Models.MailMessage> listmy = _DataSource == null ? DataSource : _DataSource;
            listMails.DataSource = listmy;
            listMails.DataBind();
        }
    }
}
