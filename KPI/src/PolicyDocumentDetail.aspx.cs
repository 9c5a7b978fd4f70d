/*
 * Shows one policy document, chosen by the pdid query value, with its title, add time and HTML
 * content. Administrators also see a button to its edit page, and the return button goes back to
 * the document list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace KPI {
    public partial class PolicyDocumentsDetail : BasePage {
        DataAccess.Repository.Interface.IPolicyDocuments ipd = new DataAccess.Repository.IMPPolicyDocument();


        /// <summary>
        /// 获取当前政策文件编号
        /// </summary>
        public int pdid {
            get {
                return CommonHelper.QueryStringInt("pdid");
            }
        }
            

        /// <summary>
        /// 页面加载执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e) {
            if (!IsPostBack) {
                var user = KPISiteContext.Current.CurrentUser;
                // The edit button is turned on only for the administrators role; any other user,
                // or none, keeps the button's visibility from the markup.
                if (user != null&&user.RoleName=="administrators") {
                    btnEdit.Visible = true;
                }
                var policydocument = ipd.GetDetailPolicyDocuments(pdid);
                // When no document matches pdid, the labels and the panel keep their markup
                // defaults.
                if (policydocument != null) {
                    lbTitle.Text = policydocument.PolicyDocumentTitle;
                    LbAddtime.Text = policydocument.PolicyDocumentAddTime.Value.ToString("yyyy-MM-dd HH:mm");
                    // The content is set as HTML, so the formatting stored with the document is
                    // rendered.
                    PanelDetail.InnerHtml = policydocument.PolicyDocumentContent;

                }

            }

        }

        /// <summary>
        /// 点击返回按钮返回政策文件列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnReturn_Click(object sender, EventArgs e) {
            Response.Redirect("~/PolicyDocumentsList.aspx");
        }

        /// <summary>
        /// 点击编辑按钮转到政策文件详情编辑页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnEdit_Click(object sender, EventArgs e) {
            // Passes the same pdid to the edit page, under the name id.
            Response.Redirect("~/PolicyDocuments.aspx?id=" + pdid);
        }
    }
}
