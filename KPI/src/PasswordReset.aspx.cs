/*
 * Lets a logged-in user change their own password. Page_Init sends anonymous users, and users in
 * the unitadministrators or visitors roles, to the login page. After page validation passes,
 * btnUpdate_Click re-checks the old password through the user repository before saving the new
 * one. One repository instance is created on first use, shared by both steps and disposed in
 * Page_Unload.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess.Repository;
using DataAccess.Models;

namespace KPI {
    public partial class PasswordReset : BasePage {
        private IUserRepository _UserRepository;

        protected void Page_Init(object sender, EventArgs e) {
            // Collects every reason for refusal so that a single redirect covers them all.
            bool needRedirect = false;
            if (TheCurrentLoginUser == null) {
                needRedirect = true;
            }
            else {
                if (TheCurrentLoginUser.RoleName.Equals("unitadministrators")
                    || TheCurrentLoginUser.RoleName.Equals("visitors")) {
                    needRedirect = true;
                }
            }               
            if (needRedirect) {
                Response.Redirect("Login.aspx");
            }
        }
        protected void Page_Load(object sender, EventArgs e) {

        }
        protected void Page_Unload(object sender, EventArgs e) {
            if (_UserRepository != null) {
                _UserRepository.Dispose();
            }
        }
        protected void btnUpdate_Click(object sender, EventArgs e) {
            // IsValid is true only when every validator on the page passes; otherwise nothing
            // happens and the validators show their own messages.
            if (this.IsValid) {
                if (this.CheckUserOldPwd()) {
                    if (_UserRepository == null) {
                        _UserRepository = new UserRepository();
                    }

                    // The user is reloaded by name so that the stored record is what gets updated.
                    // If no record is found, nothing is saved and no message is shown.
                    User theUser = _UserRepository.GetUser(TheCurrentLoginUser.UserName);
                    if (theUser != null) {
                        theUser.Password = this.txtPwd.Text;
                        if (this._UserRepository.UpdateUser(theUser, true)) {
                            ShowMessage("密码修改成功", false);
                        }
                        else {
                            ShowMessage("密码修改时遇到错误，请稍后重试", true);
                        }
                    }                   
                }
                else {
                    ShowMessage("旧密码不对，请重试", false);
                }
            }
        }
        #region utility funcions
        /// <summary>
        /// 判断用户输入的旧密码是否正确.
        /// </summary>
        /// <returns></returns>
        private bool CheckUserOldPwd() {
            bool returnValue = false;
            // A blank old password returns false without calling the repository, which leads to
            // the wrong-password message.
            if (!String.IsNullOrWhiteSpace(this.txtPwdOld.Text)) {
                string userName = TheCurrentLoginUser.UserName;
                
                if (_UserRepository == null) {
                    _UserRepository = new UserRepository();
                }
                string errorMessage = string.Empty;
                // The errorMessage from ValidUser is discarded; only the boolean result decides.
                returnValue = _UserRepository.ValidUser(userName, this.txtPwdOld.Text, out errorMessage);
            }
            return returnValue;
        }
        #endregion
    }
}
