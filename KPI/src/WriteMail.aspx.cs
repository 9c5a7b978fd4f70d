/*
 * Composes and sends an internal mail, optionally as a reply and with one uploaded attachment. On
 * first load it sets up the rich-text editor's file browser. When mailid names a mail the user
 * sent or received, it also pre-fills the recipient, subject and quoted body from that mail. On
 * send it validates and stores the attachment, then builds the message and expands the
 * space-separated recipient field into user names. Numeric tokens stand for groups and are
 * resolved to their document recipients. The mail is stored through a repository and the user
 * moves to the outbox. Repositories are created lazily and disposed, together with the editor, in
 * Page_Unload.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using DataAccess.Repository;
using CKFinder;
using DataAccess.Models;

namespace KPI
{
    public partial class WriteMail : BasePage
    {
        /// <summary>
        /// Filled once by TheMailMessage and reused for the rest of the request.
        /// </summary>
        private MailMessage _TheMailMessage;
        private IMailRepository _MailRepository;
        private IUserRepository _UserRepository;
        public int TheMailID
        {
            get
            {
                return CommonHelper.QueryStringInt("mailid");
            }
        }
        /// <summary>
        /// Loads the mail named by mailid. A mail the user neither sent nor received is replaced by
        /// an empty MailMessage, the same as when no mailid is given. A null from the repository is
        /// not cached, so it is fetched again on each access.
        /// </summary>
        public MailMessage TheMailMessage
        {
            get
            {
                if (_TheMailMessage == null)
                {
                    if (TheMailID > 0)
                    {
                        if (_MailRepository == null)
                        {
                            _MailRepository = new MailRepository();
                        }
                        _TheMailMessage = _MailRepository.GetTheMailMessage(TheMailID);
                        // 只能回复自己发出或收到的邮件.
                        if (_TheMailMessage != null && !IsSenderOrReciever(_TheMailMessage))
                        {
                            _TheMailMessage = new MailMessage();
                        }
                    }
                    else
                    {
                        _TheMailMessage = new MailMessage();
                    }
                }
                return _TheMailMessage;
            }
        }
        /// <summary>
        /// 允许上传的附件类型
        /// </summary>
        private static readonly string[] AttFileTypes = { ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".wps", ".et", ".pdf", ".txt",
            ".zip", ".rar", ".7z", ".jpg", ".jpeg", ".png", ".gif", ".bmp" };
        /// <summary>
        /// Physical counterpart of MailAttFolder. Both properties create the month folder on
        /// demand, named by four-digit year and two-digit month from the server clock.
        /// Server.MapPath resolves "mailattfile" relative to the current request's directory.
        /// </summary>
        public string MailAttPhysicalPath
        {
            get
            {
                string path = Server.MapPath("mailattfile") + "/" + DateTime.Now.ToString("yyyyMM");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }
        /// <summary>
        /// Relative path stored in the mail record; ProcessAttFile joins it with the file name.
        /// </summary>
        public string MailAttFolder
        {
            get
            {
                string folder = "mailattfile/" + DateTime.Now.ToString("yyyyMM");
                string path = Server.MapPath(folder);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return folder;
            }
        }
        protected void Page_Init(object sender, EventArgs e)
        {
            if (TheCurrentLoginUser == null)
            {
                // Redirect ends the response, so later handlers never see a null user.
                this.Response.Redirect("~/Login.aspx");
                return;
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                CKFinder.FileBrowser fileBrowser = new CKFinder.FileBrowser();
                fileBrowser.BasePath = "/ckfinder/";
                fileBrowser.DisableThumbnailSelection = true;
                // Editor and file browser setup happens only on the first load; on postback the
                // editor keeps its content through the form.
                fileBrowser.SetupCKEditor(this.CKEditorMailContent);

                BindMailMessage();
            }
        }
        protected void btnSend_Click(object sender, EventArgs e)
        {
            if (this.Page.IsValid)
            {
                // ProcessAttFile returns null on failure, after showing a message; an empty string
                // when no file was uploaded; and otherwise the relative path. Only null stops the
                // send.
                string attFile = ProcessAttFile();
                if (attFile == null)
                {
                    return;
                }
                // A new message is built here even for a reply; the original mail only pre-fills
                // the form.
                DataAccess.Models.MailMessage theMailMessage = new DataAccess.Models.MailMessage();
                if (!string.IsNullOrWhiteSpace(attFile))
                {
                    theMailMessage.MailAttFile = attFile;
                }
                theMailMessage.MailContent = this.CKEditorMailContent.Text;
                theMailMessage.MailSendTime = DateTime.Now;
                theMailMessage.MailFrom = this.TheCurrentLoginUser.UserName;
                theMailMessage.MailIsDelete = 0;
                theMailMessage.MailSubject = this.txtMailSubject.Text.Trim();
                // If no recipient names are resolved, ListMailReciever stays null.
                GetMailRecievers(theMailMessage);
                if (_MailRepository == null)
                {
                    _MailRepository = new MailRepository();
                }
                // Redirect ends the response after a successful insert; on failure the form stays
                // filled for another attempt.
                if (_MailRepository.CreateMail(theMailMessage))
                {
                    this.Response.Redirect("~/MailOutbox.aspx");
                }
                else
                {
                    this.ShowMessage("出错了, 请稍后再试或联系相关技术人员.", true);
                }
            }
        }
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            this.Response.Redirect("~/MailInbox.aspx");
        }
        protected void Page_Unload(object sender, EventArgs e)
        {
            if (CKEditorMailContent != null)
            {
                CKEditorMailContent.Dispose();
            }
            if (_MailRepository != null)
            {
                _MailRepository.Dispose();
            }
            if (_UserRepository != null)
            {
                _UserRepository.Dispose();
            }
        }
        /// <summary>
        /// Reads the hidden field as space-separated tokens. Numeric tokens are group IDs: the
        /// sender's own group is skipped, and the rest are resolved in one call to each group's
        /// document recipients. Any other token is used directly as a user name. Example: "12 alice
        /// 7" from a sender in group 7 adds "alice", then the document recipients of group 12.
        /// </summary>
        private void GetMailRecievers(DataAccess.Models.MailMessage theMailMessage)
        {
            if (!string.IsNullOrWhiteSpace(hfMailRecievers.Value) && theMailMessage != null)
            {
                string[] recievers = hfMailRecievers.Value.Trim().Split(new char[]{' '});
                if (recievers != null && recievers.Length > 0)
                {
                    int currentGroupID = TheCurrentLoginUser.DeptID;
                    List<int> groupIDs = new List<int>();
                    foreach (string reciever in recievers)
                    {
                        int groupID = 0;
                        if (int.TryParse(reciever, out groupID))
                        {
                            if (currentGroupID.Equals(groupID)) continue;
                            groupIDs.Add(groupID);
                        }
                        else
                        {
                            if (theMailMessage.ListMailReciever == null)
                            {
                                theMailMessage.ListMailReciever = new List<DataAccess.Models.MailReciever>();
                            }                            
                            theMailMessage.ListMailReciever.Add(new MailReciever()
                                {
                                    Reciever = reciever
                                });            
                        }
                    }

                    if (_UserRepository == null)
                    {
                        _UserRepository = new UserRepository();
                    }
                    // Called even when groupIDs is empty; a null or empty result adds nothing.
                    List<User2> docRecievers = _UserRepository.GetDocRecieversByGroups(groupIDs);
                    if (docRecievers != null && docRecievers.Count > 0)
                    {
                        if (theMailMessage.ListMailReciever == null)
                        {
                            theMailMessage.ListMailReciever = new List<DataAccess.Models.MailReciever>();
                        }
                        foreach (var docReceiver in docRecievers)
                        {
                            theMailMessage.ListMailReciever.Add(new MailReciever()
                            {
                                Reciever = docReceiver.UserName
                            });
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Accepts one file of 1 to 10,485,760 bytes (10 MiB) whose lower-cased extension is in
        /// AttFileTypes. A larger file is not saved and yields an empty string, so the mail goes
        /// out without it.
        /// </summary>
        private string ProcessAttFile()
        {
            string attFilePath = string.Empty;
            if (this.fuMailAtt.FileBytes != null && this.fuMailAtt.FileBytes.Length > 0)
            {
                if (this.fuMailAtt.FileBytes.Length > 0 && this.fuMailAtt.FileBytes.Length <= (10 * 1024 * 1024))
                {
                    try
                    {
                        string fileName = GetFileRealName(this.fuMailAtt.FileName);
                        // The check uses the renamed file's extension, which GetFileRealName keeps
                        // from the uploaded name, so "Report.PDF" passes as ".pdf".
                        if (Array.IndexOf(AttFileTypes, Path.GetExtension(fileName).ToLowerInvariant()) < 0)
                        {
                            this.ShowMessage("不允许的附件类型.", true);
                            return null;
                        }
                        attFilePath = MailAttFolder + "/" + fileName;
                        // Any exception while saving, including one from the folder properties, is
                        // shown to the user, and the method returns null so the send stops.
                        fuMailAtt.SaveAs(MailAttPhysicalPath + "/" + fileName);
                    }
                    catch (Exception ex)
                    {
                        attFilePath = null;
                        this.ShowMessage(ex.Message, true);
                    }
                }
            }
            return attFilePath;
        }
        /// <summary>
        /// Strips any client-side directory, then inserts "_" and a new GUID before the extension
        /// so uploads with the same name do not collide; e.g. "plan.xlsx" becomes
        /// "plan_&lt;guid&gt;.xlsx". Blank input returns an empty string.
        /// </summary>
        private string GetFileRealName(string fileName)
        {
            string newFileName = string.Empty;
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                string justFileName = Path.GetFileName(fileName);
                newFileName = Path.GetFileNameWithoutExtension(justFileName) + "_" + Guid.NewGuid().ToString() + Path.GetExtension(justFileName);
            }
            return newFileName;
        }

        /// <summary>
        /// For a reply, the original sender becomes the only recipient. The hidden field gets the
        /// user name, and the visible chip shows the display name from User2, else the UserName
        /// from User, else nothing. Values are HTML-encoded before they go into the markup. The
        /// subject gets a reply prefix, and the original body is quoted below a horizontal rule.
        /// </summary>
        private void BindMailMessage()
        {
            if (TheMailMessage != null && TheMailMessage.MailID > 0)
            {                
                hfMailRecievers.Value = TheMailMessage.MailFrom;
                string strUserCName = string.Empty;
                string userName = TheMailMessage.MailFrom;
                using (UserRepository userRepository = new UserRepository())
                {
                    User2 user2 = userRepository.GetUser2(TheMailMessage.MailFrom);
                    if (user2 == null)
                    {
                        User user = userRepository.GetUser(TheMailMessage.MailFrom);
                        if (user != null)
                        {
                            strUserCName = user.UserName;
                        }
                    }
                    else
                    {
                        strUserCName = user2.UserCName;
                    }
                }
                this.writemail_recievercontainer_recievers.InnerHtml = "<div class='selectedgroupcontainer' onclick='selectedgroupcontainer_click(this);' title='点击移除'><span class='selectedgroup'>" 
                    + HttpUtility.HtmlEncode(strUserCName) + "</span><input type='hidden' id='user" + HttpUtility.HtmlEncode(userName) + "' value='" + HttpUtility.HtmlEncode(userName) + "'></input></div>";

                this.txtMailSubject.Text = "回复: " + TheMailMessage.MailSubject;
                this.CKEditorMailContent.Text = "<br /><br /><hr />" + TheMailMessage.MailContent;
            }
        }
    }
}
