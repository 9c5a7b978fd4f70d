/*
 * Lists the logged-in user's mail from GetSendedMailList, called with true as its last argument,
 * twenty rows per page in a ListView, with previous/next/go-to paging and bulk delete. PageIndex
 * lives in view state, while the page's rows and the total count are fields valid only for this
 * request. Reading DataSource always queries and refreshes both fields; TotalPages, BindData and
 * Page_PreRender reuse _DataSource when it is filled, so clearing it forces one new query.
 * Page_PreRender binds and sets the pager after the click handlers have run.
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
    public partial class MailDraft : BasePage
    {
        /// <summary>
        /// Created on first use and disposed in Page_Unload, so one repository serves the whole
        /// request.
        /// </summary>
        private IMailRepository _MailRepository;
        /// <summary>
        /// Rows of the page last queried in this request. Null means no query has run yet, or that
        /// the rows were dropped after PageIndex was clamped.
        /// </summary>
        private List<DataAccess.Models.MailMessage> _DataSource;
        /// <summary>
        /// Total count from the last query. It is not kept in view state, so it is 0 until
        /// DataSource runs in this request.
        /// </summary>
        private int _TotalRecords;
        public int PageIndex
        {
            get
            {
                // A missing value means page 1, and a value that fails to parse also falls back to
                // page 1.
                if (ViewState["PageIndex"] == null)
                {
                    return 1;
                }
                else
                {
                    try
                    {
                        return int.Parse(ViewState["PageIndex"].ToString());
                    }
                    catch
                    {
                        return 1;
                    }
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
                // This read queries when no rows are loaded yet, and that query is what fills
                // TotalRecords for the division below.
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
                    // The result is the record count divided by 20, rounded up: 40 records give 2
                    // pages, 41 give 3, and 0 give 0.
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
                // Runs on every read, even when rows are already loaded; callers that can reuse
                // rows check _DataSource first.
                _DataSource = _MailRepository.GetSendedMailList(this.TheCurrentLoginUser.UserName, pageindex, pagesize, out rowcount, true);
                this.TotalRecords = rowcount;
                return _DataSource;
            }
        }
        protected void Page_Init(object sender, EventArgs e)
        {
            // Response.Redirect with one argument ends the response, so an anonymous user never
            // reaches the role check below.
            if (this.TheCurrentLoginUser == null)
            {
                Response.Redirect("~/Login.aspx");
            }
            // Running at Init redirects these two roles before any query or click handler.
            if (this.TheCurrentLoginUser.RoleName.Equals("visitors") || this.TheCurrentLoginUser.RoleName.Equals("supervisitors"))
            {
                Response.Redirect("~/NoPermission.aspx");
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Nothing is bound here; binding waits for Page_PreRender so it reflects the paging or
            // deletion done by the click handlers.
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
                    // The row's key is read through its DataItemIndex, its position within the
                    // bound page of rows.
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
                string staff = TheCurrentLoginUser.UserName;
                // Only the checked IDs and the user name reach the repository. ShowMessage gets
                // false on success and true on failure. Page_PreRender then queries afresh, since
                // this postback loaded no rows.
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
                    // Subjects over 26 characters become their first 25 plus "...", so a
                    // 40-character subject shows as 28 characters.
                    lSubject.Text = HttpUtility.HtmlEncode(msg.MailSubject.Length > 26 ? msg.MailSubject.Substring(0, 25) + "..." : msg.MailSubject);
                    lReciever.Text = HttpUtility.HtmlEncode(msg.MailRecievers != null ? msg.MailRecievers : string.Empty);

                    // Tags are stripped and entities decoded first, so the cut counts visible
                    // characters; the text is then encoded again for output. Content over 30
                    // characters keeps its first 29 plus "...".
                    string temp = HttpUtility.HtmlDecode(CommonHelper.HtmlStripTags(msg.MailContent));
                    lContent.Text = HttpUtility.HtmlEncode(temp.Length > 30 ? temp.Substring(0, 29) + "..." : temp);
                    // CreatedTime must hold a value here, since .Value is read directly.
                    lCreateTime.Text = msg.CreatedTime.Value.ToString("yyyy-MM-dd HH:mm");
                    hlMail.NavigateUrl = "~/MailDetail.aspx?id=" + msg.MailID.ToString();

                    // The attachment icon shows only when MailAttFile is non-blank.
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
        protected void lbtnPaging_Click(object sender, EventArgs e)
        {
            int goPage;
            if (((LinkButton)sender).CommandArgument.Equals("pre"))
            {
                // Decrementing and then clamping keeps page 1 as the floor, and the go-to box is
                // synced with the new index.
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
                // TotalPages queries the incremented index, which may be out of range; the index
                // is clamped to the last page and the out-of-range rows are dropped.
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
                // Text that does not parse leaves goPage at 0 and changes nothing, and a parsed
                // value of 0 or below is also ignored.
                if (int.TryParse(txtGotoPage.Text.Trim(), out goPage))
                {

                    if (goPage > 0)
                    {
                        this.PageIndex = goPage;
                        // Reading TotalPages here queries the requested page. When that page is in
                        // range, its rows are kept and Page_PreRender reuses them; with 3 pages, a
                        // request for 9 settles on page 3 and refetches it. The go-to box is
                        // rewritten only when the value is clamped.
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
            // Loads the rows if no handler has, so BindData and TotalPages reuse them and at most
            // one query runs here.
            List<DataAccess.Models.MailMessage> listmy = _DataSource == null ? DataSource : _DataSource;
            BindData();
            int pageindex = this.PageIndex;
            int pagecount = this.TotalPages;

            // With no pages, the index shows as 0.
            lPageIndex.Text = pagecount > 0 ? pageindex.ToString() : "0";
            lPageCount.Text = pagecount.ToString();
            lTotalRecords.Text = "总记录: " + this.TotalRecords.ToString();
            // Previous is enabled only when 1 < index <= page count, and next only below the page
            // count; on page 3 of 3, previous is on and next is off.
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
            // There is something to dispose only if DataSource or a delete created a repository
            // during this request.
            if (_MailRepository != null)
            {
                _MailRepository.Dispose();
            }
        }
        private void BindData()
        {
            // Reuses rows already loaded in this request; otherwise it queries for the current
            // PageIndex.
            List<DataAccess.Models.MailMessage> listmy = _DataSource == null ? DataSource : _DataSource;
            listMails.DataSource = listmy;
            listMails.DataBind();
        }
    }
}
