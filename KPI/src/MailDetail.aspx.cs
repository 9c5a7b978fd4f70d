/*
 * Shows one mail message, read by the id query value, to its sender or a recipient, with reply,
 * back and delete actions. TheMailMeessage fetches the message again on every access and returns
 * null unless IsSenderOrReciever accepts the current user. Page_Init can therefore send anonymous
 * users to login, and anyone without access or with an unknown id to the inbox, before other
 * handlers run. Whether the current user is the sender decides the folder the back and delete
 * actions return to and which delete call is used. Page_Unload marks the mail read for a recipient
 * and then disposes the repository.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using Ganss.Xss;
using DataAccess;
using DataAccess.Models;
using DataAccess.Repository;

namespace KPI
{
    public partial class MailDetail : BasePage
    {
        private IMailRepository _MailRepository;

        public Int32 TheMailID
        {
            get
            {
                return CommonHelper.QueryStringInt("id");
            }
        }

        /// <summary>
        /// Nothing is cached here: each read queries the repository and repeats the access check,
        /// so separate reads within one request return separate objects.
        /// </summary>
        public MailMessage TheMailMeessage
        {
            get
            {
                MailMessage theMailMessage = null;
                if (TheMailID > 0)
                {
                    if (_MailRepository == null)
                    {
                        _MailRepository = new MailRepository();
                    }
                    theMailMessage = _MailRepository.GetTheMailMessage(TheMailID);
                    // 只有发件人和收件人可以查看.
                    if (theMailMessage != null && !IsSenderOrReciever(theMailMessage))
                    {
                        theMailMessage = null;
                    }
                }

                return theMailMessage;
            }
        }

        #region Web Event Method

        protected void Page_Init(object sender, EventArgs e)
        {
            // Response.Redirect ends the response, so Page_Load and the button handlers run only
            // for a logged-in user who may see this mail.
            if (TheCurrentLoginUser == null)
            {
                Response.Redirect("~/Login.aspx");
            }
            else if (TheMailMeessage == null)
            {
                Response.Redirect("~/MailInbox.aspx");
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindMailMessage();
                // Reply is offered only to a user who did not send the mail, and only while
                // MailIsDelete is not 1.
                btnReply.Visible = !TheCurrentLoginUser.UserName.Equals(TheMailMeessage.MailFrom) && TheMailMeessage.MailIsDelete != 1;
            }
        }

        protected void btnReply_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/WriteMail.aspx?mailid=" + TheMailID.ToString());
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            string currentUserName = this.TheCurrentLoginUser != null ? this.TheCurrentLoginUser.UserName : string.Empty;
            if (!string.IsNullOrWhiteSpace(currentUserName))
            {
                // A sender goes back to the outbox; that redirect ends the response, so the inbox
                // redirect below is reached only by a recipient or when the user name is blank.
                if (this.TheMailMeessage.MailFrom.Equals(currentUserName))
                {
                    Response.Redirect("~/MailOutbox.aspx");
                }
            }

            Response.Redirect("~/MailInbox.aspx");
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (TheMailID > 0) 
            {
                if (this._MailRepository == null)
                {
                    _MailRepository = new MailRepository();
                }
                
                if (this.TheMailMeessage != null) 
                {
                    TheMailMeessage.MailIsDelete = 1;
                    string currentUserName = this.TheCurrentLoginUser.UserName;
                    List<int> totalToBeDeletedMails = new List<int>();
                    // The delete calls take a list of ids, so the single id is wrapped in a
                    // one-item list.
                    totalToBeDeletedMails.Add(TheMailID);
                    // Sender and recipient use different repository calls. The inbox call also
                    // receives the user name, while the outbox call does not.
                    if (this.TheMailMeessage.MailFrom.Equals(currentUserName))
                    {
                        if (this._MailRepository.DeleteOutboxMail(totalToBeDeletedMails))
                        {
                            Response.Redirect("~/MailOutbox.aspx");
                        }
                        else
                        {
                            ShowMessage("出错了, 请稍后再试或联系相关技术人员.", true);
                        }
                    }
                    else
                    {
                        if (this._MailRepository.DeleteInboxMail(totalToBeDeletedMails, currentUserName))
                        {
                            Response.Redirect("~/MailInbox.aspx");
                        }
                        else
                        {
                            ShowMessage("出错了, 请稍后再试或联系相关技术人员.", true);
                        }
                    }
                }
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            string currentUserName = this.TheCurrentLoginUser.UserName;
            if (TheMailMeessage != null && !string.IsNullOrWhiteSpace(currentUserName))
	        {
		        // Only a recipient viewing the mail marks it as read, with flag 1; a sender
		        // opening their own mail leaves the read state unchanged.
		        if (!TheMailMeessage.MailFrom.Equals(currentUserName))
	            {
		            _MailRepository.SetRecievedMailIsRead(currentUserName, TheMailID, 1);
	            }
	        }
            if (_MailRepository != null)
            {
                _MailRepository.Dispose();
            }
        }

        #endregion

        #region Internal Method

        private void BindMailMessage()
        {
            if (TheMailMeessage != null)
            {
                lMailSubject.Text = TheMailMeessage.MailSubject;
                lMailSender.Text = TheMailMeessage.MailFrom;
                lMailSentTime.Text = TheMailMeessage.MailSendTime.ToString("yyyy年MM月dd日 HH时mm分");
                // The stored content goes through HtmlSanitizer before being placed into a
                // Literal, which writes its text into the page as markup.
                lMailContent.Text = new HtmlSanitizer().Sanitize(TheMailMeessage.MailContent ?? string.Empty);
                if (!string.IsNullOrWhiteSpace(TheMailMeessage.MailAttFile))
                {
                    string theBeginURL = this.GetTheURL();
                    hlMailAttFile.InnerText = Path.GetFileName(TheMailMeessage.MailAttFile);
                    string theDownloadURL = (string.IsNullOrWhiteSpace(theBeginURL) ? "/" : theBeginURL) + TheMailMeessage.MailAttFile;
                    hlMailAttFile.HRef = theDownloadURL;
                }
            }
        }

        /// <summary>
        /// Builds the site root from the request host using http and the request port. The port is
        /// appended whenever it is above zero, including default ports. The string at that point
        /// never ends in a slash, so the result is always that base followed by a slash.
        /// </summary>
        private string GetTheURL() 
        {
            string result = string.Empty;
            string theBasePath = "http://"+Request.Url.Host;
            if (Request.Url.Port > 0)
            {
                theBasePath = theBasePath + ":" + Request.Url.Port.ToString();
            }
            if (!theBasePath.EndsWith("/"))
	        {
		        result = theBasePath + "/";
	        }

            return result;
        }

        #endregion
    }
}
