/*
 * Fills the news panel with the first page of work news on the initial load only. BindData fetches
 * the list, and AddNewsItem turns each item into a div holding a shortened title link and a
 * formatted date. When the repository returns nothing, the whole news fieldset is hidden.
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

namespace KPI.Controls
{
    public partial class News : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.BindData();
            }
        }


        private void BindData()
        {
            DynamicWorkRepository idwr = new DynamicWorkRepository();
            int TotalRowCount = 0;
            int TotalPageCount = 0;
            // Requests page 1 with 8 items and no filter; the page and row totals come back
            // through the out parameters but are not used here.
            IList<WorkNews> DataSource = idwr.GetWorkNewsListPageing(null, 8, 1, out TotalPageCount, out TotalRowCount);

            if (DataSource != null && DataSource.Count > 0)
            {
                string newsAddTimeStr;
                foreach (WorkNews wn in DataSource)
                {
                    // Items without an add time show an empty date rather than failing on Value.
                    newsAddTimeStr = wn.WorkNewsAddTime.HasValue ? wn.WorkNewsAddTime.Value.ToString("yyyy/MM/dd") : string.Empty;
                    AddNewsItem(wn.WorkNewsTitle, newsAddTimeStr, wn.WorkNewsID.ToString());
                }

            }
            else
            {
                fsNews.Visible = false;
            }
        }

        #region 给新闻区添加项目
        private void AddNewsItem(string title, string addTime, string id)
        {
            // Items with a blank title or id are skipped without output.
            if (!string.IsNullOrWhiteSpace(title) && !string.IsNullOrWhiteSpace(id))
            {

                HtmlGenericControl div = new HtmlGenericControl("div");
                HtmlAnchor hlTitle = new HtmlAnchor();
                HtmlGenericControl span = new HtmlGenericControl("span");

                // Titles longer than 23 characters are cut to 22 plus an ellipsis, e.g. a
                // 30-character title shows its first 22 characters then "..."; exactly 23
                // characters stay whole.
                hlTitle.InnerText = title.Length > 23 ? title.Substring(0, 22) + "..." : title;
                hlTitle.HRef = "~/DynamicWorkDetail.aspx?wnid=" + id;
                hlTitle.Title = "点击查看明细";

                span.InnerText = addTime;
                span.Attributes.Add("class", "date");

                div.Controls.Add(hlTitle);
                div.Controls.Add(span);
                newscontainer.Controls.Add(div);

            }
        }
        #endregion
    }
}
