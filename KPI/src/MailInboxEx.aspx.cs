/*
 * Shows the logged-in user's received mail as a paged ListView of twenty rows, marking read state
 * and attachments and allowing checked rows to be deleted. The current page number persists in
 * view state, while the loaded rows and the record count are per-request fields that DataSource
 * refreshes on every read. TotalPages, BindData and Page_PreRender reuse _DataSource when set, so
 * handlers clear it to make Page_PreRender fetch again. Access is checked in Page_Init: anonymous
 * users go to the login page and two roles to a no-permission page.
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
    public partial class MailInboxEx : BasePage
    {
        /// <summary>
        /// Created on first use and disposed in Page_Unload, one per request.
        /// </summary>
        private IMailRepository _MailRepository;
        /// <summary>
        /// Rows of the current page for this request; null means not yet loaded, or discarded after
        /// the index was clamped.
        /// </summary>
        private List<DataAccess.Models.MailMessage> _DataSource;
        /// <summary>
        /// Refreshed by each DataSource query; not persisted, so a new request starts at 0.
        /// </summary>
        private int _TotalRecords;
        public int PageIndex
        {
            get
            {
                // Page 1 is assumed until a value has been stored.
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
                // If no rows are loaded, this read runs the query that sets TotalRecords before
                // the calculation below.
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
                    // Ceiling division by the page size of 20: 60 records give 3 pages, 61 give 4,
                    // and none give 0.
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
                // Queries on every read, overwriting both the rows and the count.
                _DataSource = _MailRepository.GetRecievedMailList(this.TheCurrentLoginUser.UserName, pageindex, pagesize, out rowcount);
                this.TotalRecords = rowcount;
                return _DataSource;
            }
        }
        protected void Page_Init(object sender, EventArgs e)
        {
            // Response.Redirect(url) ends the response, so execution stops here for a user who is
            // not logged in.
            if (this.TheCurrentLoginUser == null)
            {
                Response.Redirect("~/Login.aspx");
            }
            // These two roles are sent away during Init, before any handler or query runs.
            if (this.TheCurrentLoginUser.RoleName.Equals("visitors") || this.TheCurrentLoginUser.RoleName.Equals("supervisitors"))
            {
                Response.Redirect("~/NoPermission.aspx");
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // No binding happens here; Page_PreRender binds after click handlers have changed the
            // page or deleted rows.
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
                    // Uses the item's DataItemIndex, its position in the bound page, to find its
                    // key.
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
                // Removes only the checked IDs for this user; ShowMessage gets false on success
                // and true on failure. Page_PreRender then reloads the current page, because this
                // postback has loaded no rows.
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
                    // A subject over 26 characters keeps its first 25 plus "...", so 50 characters
                    // show as 28.
                    lSubject.Text = HttpUtility.HtmlEncode(msg.MailSubject.Length > 26 ? msg.MailSubject.Substring(0, 25) + "..." : msg.MailSubject);
                    lSender.Text = HttpUtility.HtmlEncode(msg.MailFrom != null ? msg.MailFrom : string.Empty);
                    // Tags are stripped and entities decoded so the cut measures visible text;
                    // after cutting to 29 characters plus "..." when over 30, the text is encoded
                    // again.
                    string temp = HttpUtility.HtmlDecode(CommonHelper.HtmlStripTags(msg.MailContent));
                    lContent.Text = HttpUtility.HtmlEncode(temp.Length > 30 ? temp.Substring(0, 29) + "..." : temp);
                    lSentTime.Text = msg.MailSendTime.ToString("yyyy-MM-dd HH:mm");
                    hlMail.NavigateUrl = "~/MailDetail.aspx?id=" + msg.MailID.ToString();
                    // Defaults to unread and bold; only an IsRead of 1 on the first receiver entry
                    // switches the row to read and normal weight.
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
                    // The attachment icon is shown only when MailAttFile holds non-blank text.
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
                // Clamps at page 1 and then echoes the index into the go-to box.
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
                // TotalPages is computed with the incremented, possibly out-of-range index; the
                // index is then clamped and the out-of-range rows are dropped.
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
                // Non-numeric text makes TryParse set goPage to 0, which the check below ignores,
                // as it does any negative value.
                if (int.TryParse(txtGotoPage.Text.Trim(), out goPage))
                {

                    if (goPage > 0)
                    {
                        this.PageIndex = goPage;
                        // This comparison queries the requested page. An in-range page keeps its
                        // rows for Page_PreRender; beyond the end, for example 8 of 5, the index,
                        // the box and the rows reset so page 5 is fetched.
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
            // Loads rows only when no handler did, so the binding and page count below share a
            // single query.
            List<DataAccess.Models.MailMessage> listmy = _DataSource == null ? DataSource : _DataSource;
            BindData();
            int pageindex = this.PageIndex;
            int pagecount = this.TotalPages;

            // The index reads 0 when there are no pages at all.
            lPageIndex.Text = pagecount>0?pageindex.ToString():"0";
            lPageCount.Text = pagecount.ToString();
            lTotalRecords.Text = "总记录: " + this.TotalRecords.ToString();
            // Previous is on for 1 < index <= page count and next for index < page count; on page
            // 2 of 5, both are on.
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
            // A repository exists only if this request queried or deleted.
            if (_MailRepository != null)
            {
                _MailRepository.Dispose();
            }
        }
        private void BindData()
        {
            // Falls back to a fresh query when no rows are held.
            List<DataAccess.Models.MailMessage> listmy = _DataSource == null ? DataSource : _DataSource;
            listMails.DataSource = listmy;
            listMails.DataBind();
        }
    }
}
