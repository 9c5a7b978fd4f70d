/*
 * Gives one create-or-edit form for policy documents, working like the work news form: a positive
 * id query value selects edit mode, and anything else selects create. On first load,
 * non-administrators are redirected to the list, and in edit mode the stored title, content and
 * add time are copied into the controls. Save builds a new model object from the controls, calls
 * EditPolicyDocument or CreatePolicyDocument, and redirects to the detail page or the list.
 * PreRender sets the page and heading titles from the same id test.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess;
using DataAccess.Models;
using DataAccess.Repository.Interface;
using DataAccess.Repository;

namespace KPI
{
    public partial class PolicyDocuments : BasePage
    {
        protected int PolicyDocumentID
        {
            get { return CommonHelper.QueryStringInt("id"); }
        }

        /// <summary>
        /// The repository field is created with the page, so each request uses its own instance for
        /// loading and saving.
        /// </summary>
        IPolicyDocuments ipd= new IMPPolicyDocument();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoginUserInfo TheCurrentLoginUser = KPISiteContext.Current.CurrentUser;
                // Only a logged-in user whose role differs from administrators is redirected here.
                if (null != TheCurrentLoginUser && TheCurrentLoginUser.RoleName != "administrators")
                {
                    Response.Redirect("~/PolicyDocumentsList.aspx");
                }

                if (PolicyDocumentID > 0)
                {
                    btnReturn.Visible = true;
                    // The page class is itself named PolicyDocuments, so the model type has to be
                    // written with its full namespace.
                    DataAccess.Models.PolicyDocuments thePD = ipd.GetDetailPolicyDocuments(PolicyDocumentID);
                    if (thePD != null)
                    {
                        // The original add time is written into the hidden field as text in the
                        // current culture, and the save handler parses it back from there when
                        // editing.
                        pdAddtime.Value = thePD.PolicyDocumentAddTime.Value.ToString();
                        PolicyDocumentTitle.Text = thePD.PolicyDocumentTitle;
                        PolicyDocumentContent.Text = thePD.PolicyDocumentContent;
                    }
                }
            }
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (PolicyDocumentID > 0)
            {
                this.Title = "编辑通知公告";
                lTitle.Text = "编辑通知公告";
            }
            else
            {
                this.Title = "添加通知公告";
                lTitle.Text = "添加通知公告";
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            DataAccess.Models.PolicyDocuments thePD = new DataAccess.Models.PolicyDocuments();
            if ((PolicyDocumentID > 0))
            {
                thePD.PolicyDocumentID = PolicyDocumentID;
                // Editing sends a complete object built from the form. The add time therefore
                // depends on the hidden field still holding text that can be parsed; anything else
                // makes Convert.ToDateTime throw.
                thePD.PolicyDocumentAddTime = Convert.ToDateTime(pdAddtime.Value);
                thePD.PolicyDocumentModifyTime = System.DateTime.Now;
                thePD.PolicyDocumentTitle = PolicyDocumentTitle.Text;
                thePD.PolicyDocumentContent = PolicyDocumentContent.Text;
                ipd.EditPolicyDocument(thePD);
                Response.Redirect("~/PolicyDocumentsDetail.aspx?pdid=" + PolicyDocumentID.ToString());
            }
            else
            {
                // Creation sets both times to the current moment and leaves the id unset for the
                // repository to assign.
                thePD.PolicyDocumentAddTime = System.DateTime.Now;
                thePD.PolicyDocumentModifyTime = System.DateTime.Now;
                thePD.PolicyDocumentTitle = PolicyDocumentTitle.Text;
                thePD.PolicyDocumentContent = PolicyDocumentContent.Text;
                ipd.CreatePolicyDocument(thePD);
                Response.Redirect("~/PolicyDocumentsList.aspx");
            }

        }
        protected void btnReturn_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/PolicyDocumentsDetail.aspx?pdid=" + PolicyDocumentID.ToString());
        }
    }
}
