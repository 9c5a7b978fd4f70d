/*
 * Signs a user in from the username query value. The user is looked up with GetUser2 and turned
 * into a LoginUserInfo whose role is unitadministrators when IsDocReceiver is 1 and visitors
 * otherwise. That LoginUserInfo is stored as the site's current user, and the browser is sent to
 * Index.aspx.
 */
using System;
using System.Web;
using System.Web.UI;
using DataAccess.Repository;
using DataAccess.Models;

namespace KPI {
    public partial class directpage : Page {

        protected void Page_Init(object sender, EventArgs e) {
            if (!IsPostBack) {
                string username = CommonHelper.QueryString("username");
                if (!string.IsNullOrWhiteSpace(username)) {
                   
                    using (UserRepository ur = new UserRepository()) {
                        User2 user = ur.GetUser2(username);
                        if (user != null) {
                            LoginUserInfo member = new LoginUserInfo() {
                                UserID = user.ID,
                                DeptID = user.DeptId,
                                DeptName = user.DeptName,
                                UserName = user.UserName
                            };
                            // Only these two roles can result from this page, so administrators
                            // cannot sign in through it.
                            member.RoleName = user.IsDocReceiver == 1 ? "unitadministrators" : "visitors";
                            KPISiteContext.Current.CurrentUser = member;

                            // The redirect ends the request from inside the using block; the block
                            // still disposes the repository as the thread abort unwinds.
                            Response.Redirect("~/Index.aspx");
                        }
                        else {
                            Response.Write("用户验证失败.");
                        }
                    }
                }
                else {
                    // A missing username and an unknown user both get the same failure text.
                    Response.Write("用户验证失败.");
                }
            }
           
        }
    }
}
