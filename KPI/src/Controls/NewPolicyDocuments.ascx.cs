/*
 * Shows the first eight policy documents from a paged repository query as title links with their
 * add dates. The links are built as controls inside policydoccontainer on the first request; when
 * the query returns nothing, the fsPolicyDoc container is hidden instead.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess.Repository;
using DataAccess.Models;
namespace KPI.Controls
{
    public partial class NewPolicyDocuments : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindData();
            }
        }

        private void BindData()
        {
            IMPPolicyDocument pdRepository = new IMPPolicyDocument();
            int pagecount=0, totalrecords=0;
            // Asks for page 1 with a page size of 8; the page-count and total-record outputs are
            // not used here.
            IList<DataAccess.Models.PolicyDocuments> templist = pdRepository.GetPolicyDocumentsListPageing(null, 8, 1, out pagecount, out totalrecords);
            if (templist != null && templist.Count > 0)
            {
                foreach (var item in templist)
                {
                    // A missing add time shows as an empty date rather than failing.
                    string addtimestr = item.PolicyDocumentAddTime.HasValue ? item.PolicyDocumentAddTime.Value.ToString("yyyy/MM/dd") : string.Empty;
                    AddPolicyDocItem(item.PolicyDocumentTitle, addtimestr, item.PolicyDocumentID.ToString());
                }
            }
            else
            {
                fsPolicyDoc.Visible = false;
            }
        }
        private void AddPolicyDocItem(string title, string addTime, string id)
        {
            // Items with a blank title or ID are skipped, so no empty link is rendered.
            if ((!string.IsNullOrWhiteSpace(title)) && (!string.IsNullOrWhiteSpace(id)))
            {
                HtmlGenericControl div = new HtmlGenericControl("div");
                HtmlAnchor hlTitle = new HtmlAnchor();
                HtmlGenericControl span = new HtmlGenericControl("span");

                // Titles over 23 characters are cut to their first 22 plus "...", so a
                // 30-character title shows as 25 characters. InnerText HTML-encodes the text.
                hlTitle.InnerText = title.Length > 23 ? title.Substring(0, 22) + "..." : title;
                hlTitle.HRef = "~/PolicyDocumentsDetail.aspx?pdid=" + id;
                hlTitle.Title = "点击查看明细";
                span.InnerText = addTime;
                span.Attributes.Add("class", "date");

                div.Controls.Add(hlTitle);
                div.Controls.Add(span);
                policydoccontainer.Controls.Add(div);
            }
        }
    }
}
