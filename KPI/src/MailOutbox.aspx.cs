/*
 * Outbox page listing mails sent by the logged-in user, 20 per page, with delete and paging
 * controls. The DataSource getter queries the current page and, as a side effect, caches it in
 * _DataSource and sets TotalRecords, which TotalPages then uses. The page index lives in view
 * state so it survives postbacks. The paging handlers adjust it, and Page_PreRender binds the list
 * and refreshes the pager after those handlers have run. Anonymous users are sent to the login
 * page in Page_Init.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DataAccess.Models;
using DataAccess.Repository;
using System.Collections.Generic;

namespace KPI
{
    public partial class MailOutbox : BasePage
    {
        private IMailRepository _MailRepository;

        /// <summary>
        /// Page cache filled by the DataSource getter; setting it to null makes the next read query
        /// again with the current PageIndex.
        /// </summary>
        private List<MailMessage> _DataSource;

        public int PageIndex
        {
            get
            {
                // Defaults to page 1 until a value has been stored in view state.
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

        private int _TotalRecords;
        public int TotalRecords
        {
            get { return _TotalRecords; }
            set { _TotalRecords = value; }
        }

        public int TotalPages
        {
            get
            {
                // Reading DataSource when nothing is cached runs the query, so TotalRecords is
                // current before pages are counted.
                List<MailMessage> data = _DataSource==null?DataSource:_DataSource;
                if (data == null)
                {
                    return 0;
                }
                else
                {
                    int Records = TotalRecords;
                    int Pages = 1;
                    // Pages are found by ceiling division: 45 records at 20 per page give 45 % 20
                    // = 5 > 0, so 2 + 1 = 3 pages, while 40 give 2. With 0 records the modulo
                    // branch gives 0 pages, replacing the 1 set here.
                    if (Records <= PageSize)
                    {
                        Pages = 1;
                    }

                    if ((Records % PageSize) == 0)
                    {
                        Pages = Records / PageSize;
                    }


                    if ((Records % PageSize) > 0)
                    {
                        Pages = (Records / PageSize) + 1;
                    }

                    return Pages;
                }
            }
        }

        public int PageSize
        {
            get { return 20; }
        }

        public List<MailMessage> DataSource
        {
            get
            {
                //数据分页显示   当前页数
                int _PageIndex = this.PageIndex;
                //总记录数
                int _RowCount = 0;
                //每页显示的行数
                int _PageSize = this.PageSize;

                if (_MailRepository == null)
                {
                    _MailRepository = new MailRepository();
                }

                // Every read runs a new query even when _DataSource is already filled, so callers
                // check the cache first to avoid repeating it.
                _DataSource = _MailRepository.GetSentMailList(TheCurrentLoginUser.UserName, _PageIndex, _PageSize, out _RowCount);

                TotalRecords = _RowCount;

                return _DataSource;
            }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            if (TheCurrentLoginUser == null)
            {
                Response.Redirect("~/Login.aspx");
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            //用户选择的要删除的邮件
            List<int> chekedMailIDs = new List<int>();

            foreach (ListViewDataItem dataItem in listMails.Items)
            {
                CheckBox chbSelect = dataItem.FindControl("chbSelect") as CheckBox;
                if (chbSelect.Checked)
                {
                    // DataItemIndex maps the row back to its entry in DataKeys, which holds the
                    // mail ID of each bound row.
                    int mailID = System.Convert.ToInt32(listMails.DataKeys[dataItem.DataItemIndex].Value);
                    chekedMailIDs.Add(mailID);
                }
            }

            if (chekedMailIDs.Count > 0)
            {
                if (_MailRepository == null)
                {
                    _MailRepository = new MailRepository();
                }

                // The list is not rebound here; Page_PreRender queries and binds it later in the
                // request, so the deletion shows in the same response.
                if (_MailRepository.DeleteOutboxMail(chekedMailIDs))
                {
                    ShowMessage("删除成功.", false);
                }
                else
                {
                    ShowMessage("删除时遇到错误,请稍后再试或联系管理员.", true);
                }
            }
        }

        protected void lbtnPaging_Click(object sender, EventArgs e)
        {
            if (((LinkButton)sender).CommandArgument.Equals("pre"))
            {
                PageIndex -= 1;
                if (PageIndex < 1)
                {
                    PageIndex = 1;
                }
                txtGotoPage.Text = PageIndex.ToString();
            }
            else if (((LinkButton)sender).CommandArgument.Equals("next"))
            {
                PageIndex += 1;
                // TotalPages runs the query for the new index. When that index is past the end, it
                // is clamped and the cache is cleared, so PreRender loads the last page instead of
                // binding the empty page already fetched.
                if (PageIndex > TotalPages)
                {
                    PageIndex = TotalPages;
                    _DataSource = null;
                }
                txtGotoPage.Text = PageIndex.ToString();

            }
            else if (((LinkButton)sender).CommandArgument.Equals("goto"))
            {
                int _TheIndex = this.PageIndex;
                // Non-numeric or non-positive input leaves the page unchanged; e.g. entering 9
                // with 4 pages sets page 4 and rewrites the box to 4.
                if (int.TryParse(txtGotoPage.Text.Trim(), out _TheIndex))
                {
                    if (_TheIndex > 0)
                    {
                        this.PageIndex = _TheIndex;
                        if (_TheIndex > TotalPages)
                        {
                            PageIndex = TotalPages;
                            txtGotoPage.Text = PageIndex.ToString();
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
                MailMessage mailMessage = e.Item.DataItem as MailMessage;

                if (mailMessage != null)
                {
                    Literal lMailSubject = e.Item.FindControl("lMailSubject") as Literal;
                    Literal lMailSender = e.Item.FindControl("lMailSender") as Literal;
                    Literal lMailContent = e.Item.FindControl("lMailContent") as Literal;
                    Literal lMailSentTime = e.Item.FindControl("lMailSentTime") as Literal;
                    HyperLink hlMailDetail = e.Item.FindControl("hlMailDetail") as HyperLink;
                    Image imgMailAtt = e.Item.FindControl("imgMailAtt") as Image;



                    // Subjects over 26 characters show 25 plus an ellipsis; content has its HTML
                    // tags stripped first and, if over 30 characters, shows 29 plus an ellipsis.
                    lMailSubject.Text = mailMessage.MailSubject.Length > 26 ? mailMessage.MailSubject.Substring(0, 25) + "..." : mailMessage.MailSubject;
                    lMailSender.Text = mailMessage.MailFrom == null ? string.Empty : mailMessage.MailFrom;

                    string strContent = CommonHelper.HtmlStripTags(mailMessage.MailContent);

                    lMailContent.Text = strContent.Length > 30 ? strContent.Substring(0, 29) + "..." : strContent;

                    lMailSentTime.Text = mailMessage.MailSendTime.ToString("yyyy-MM-dd HH:mm");

                    hlMailDetail.NavigateUrl = "~/MailDetail.aspx?id=" + mailMessage.MailID;

                    if (string.IsNullOrWhiteSpace(mailMessage.MailAttFile))
                    {
                        imgMailAtt.Visible = false;
                    }
                    else
                    {
                        imgMailAtt.Visible = true;
                    }
                }
            }



        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Fills the cache if no earlier handler did, so BindData and TotalPages below reuse
            // this single query.
            List<MailMessage> data = _DataSource == null ? DataSource : _DataSource;
            this.BindData();
            int _PageIndex = this.PageIndex;
            int _totalPages = TotalPages;
            // With no pages the index shows 0. Previous needs an index from 2 up to the page count
            // and Next one below it, so page 3 of 3 disables only Next.
            lPageIndex.Text = _totalPages > 0 ? _PageIndex.ToString() : "0";
            lPageCount.Text = _totalPages.ToString();
            lTotalRecords.Text = "总记录: " + TotalRecords;

            lbtnPrePage.Enabled = _PageIndex > 1 && _PageIndex <= _totalPages;
            lbtnNextPage.Enabled = _PageIndex < _totalPages;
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
            if (_MailRepository != null)
            {
                _MailRepository.Dispose();
            }
        }

        private void BindData()
        {
            List<MailMessage> data = _DataSource == null ? DataSource : _DataSource;
            listMails.DataSource = data;
            listMails.DataBind();
        }
    }
}
