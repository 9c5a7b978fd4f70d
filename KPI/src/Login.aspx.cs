/*
 * Signs a user in. Page_Init sends a user who already has a current login to the index page. The
 * login button checks the name and password through UserRepository, stores a LoginUserInfo in
 * KPISiteContext, records the login time and client address on the user and then redirects; a
 * failed check shows the repository's message.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DataAccess.Repository;

namespace KPI
{
    public partial class Login : BasePage
    {
        protected void Page_Init(object sender, EventArgs e)
        {
            if (this.TheCurrentLoginUser != null)
            {
                Response.Redirect("~/Index.aspx");
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.txtUserName.Focus();
            }
        }

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            string userName = this.txtUserName.Text.Trim();
            // The password is used exactly as typed, while the user name is trimmed. If either is
            // blank, the click does nothing and shows no message.
            string password = this.txtPwd.Text;

            if (!string.IsNullOrWhiteSpace(userName) && !string.IsNullOrWhiteSpace(password))
            {
                using (UserRepository userRepository = new UserRepository())
                {
                    string message = string.Empty;
                    DataAccess.Models.User theUser = userRepository.ValidUserAndGetUser(userName, password, out message);
                    if (theUser != null)
                    {
                        DataAccess.Models.LoginUserInfo loginUserInfo = new DataAccess.Models.LoginUserInfo
                        {
                            DeptID = 0,
                            DeptName = string.Empty,
                            RoleName = theUser.RoleName,
                            UserName = theUser.UserName,
                            UserID = theUser.UserID,
                        };

                        // Only the auto-login checkbox sets LoginExpires, to one month from now;
                        // otherwise the value keeps its default.
                        if (this.chbAutoLogin.Checked)
                        {
                            loginUserInfo.LoginExpires = DateTime.Now.AddMonths(1);
                        }

                        KPISiteContext.Current.CurrentUser = loginUserInfo;

                        theUser.LastLoginTime = DateTime.Now;
                        theUser.LastLoginIP = KPISiteContext.Current.UserHostAddress;
                        // The redirect below ends the request inside the using block, and the
                        // block still disposes the repository.
                        userRepository.UpdateUser(theUser, false);

                        Response.Redirect("~/Index.aspx");
                    }
                    else
                    {
                        this.ShowMessage(message, true);
                    }
                }
            }
        }

    }
}
