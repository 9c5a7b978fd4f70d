/*
 * Renders one group's KPIs as table rows, one repeater item per KPI, with the group's short name
 * in a single merged first cell and each KPI's latest reported quarterly progress. The parent
 * assigns TheGroup; binding happens in PreRender, so the group may be set at any point earlier in
 * the page cycle, and nothing is bound while it is null. Each row's cells are filled in the
 * ItemDataBound handler.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DataAccess.Models;

namespace KPI.Controls
{
    public partial class TheGroupKPIProgressData : System.Web.UI.UserControl
    {
        private Group _TheGroup;

        public Group TheGroup
        {
            get { return _TheGroup; }
            set { _TheGroup = value; }
        }

        public LoginUserInfo TheCurrentLoginUser 
        {
            get 
            {
                // This value is read from the site context on each access; it is not stored in the
                // control.
                return KPISiteContext.Current.CurrentUser;
            }
        }

        #region Web Event

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (this.TheGroup != null)
            {
                // Binding runs on every request, postbacks included, using the group's ListKPIs as
                // the row source.
                this.rptKPIProgressData.DataSource = this.TheGroup.ListKPIs;
                this.rptKPIProgressData.DataBind();
            }
        }

        protected void rptKPIProgressData_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            DataAccess.Models.KPI theCurrentKPI = e.Item.DataItem as DataAccess.Models.KPI;
            if (theCurrentKPI != null)
            {
                System.Web.UI.HtmlControls.HtmlTableCell groupCell = e.Item.FindControl("groupCell") as System.Web.UI.HtmlControls.HtmlTableCell;

                // Only the first row keeps the group cell, which spans all rows. For a group of 3
                // KPIs, item 0 gets RowSpan 3 and items 1 and 2 hide their cell, so the column
                // shows one merged cell.
                if (e.Item.ItemIndex == 0)
                {
                    Literal lGroup = e.Item.FindControl("lGroup") as Literal;
                    lGroup.Text = this.TheGroup.GroupShortName;
                    groupCell.RowSpan = this.TheGroup.ListKPIs.Count;
                }
                else
                {
                    groupCell.Visible = false;
                }

                Literal lRowNum = e.Item.FindControl("lRowNum") as Literal;
                Literal lKPIContent = e.Item.FindControl("lKPIContent") as Literal;
                Literal lProgress = e.Item.FindControl("lProgress") as Literal;

                // Row numbers start at 1 and are derived from the item index.
                lRowNum.Text = (e.Item.ItemIndex + 1).ToString();
                lKPIContent.Text = theCurrentKPI.KPIContent;

                if (theCurrentKPI.TheKPIProgress != null)
                {
                    // Shows the latest quarter that has non-blank text, checking from Q4 down to
                    // Q1. For example, if Q4 is null, Q3 is whitespace and Q2 is "50%", then "50%"
                    // is shown. When every quarter is blank, or no progress record exists,
                    // lProgress keeps its markup text.
                    if (!string.IsNullOrWhiteSpace(theCurrentKPI.TheKPIProgress.Quarter4Progress))
                    {
                        lProgress.Text = theCurrentKPI.TheKPIProgress.Quarter4Progress;
                    }
                    else if (!string.IsNullOrWhiteSpace(theCurrentKPI.TheKPIProgress.Quarter3Progress))
                    {
                        lProgress.Text = theCurrentKPI.TheKPIProgress.Quarter3Progress;
                    }
                    else if (!string.IsNullOrWhiteSpace(theCurrentKPI.TheKPIProgress.Quarter2Progress))
                    {
                        lProgress.Text = theCurrentKPI.TheKPIProgress.Quarter2Progress;
                    }
                    else if (!string.IsNullOrWhiteSpace(theCurrentKPI.TheKPIProgress.Quarter1Progress))
                    {
                        lProgress.Text = theCurrentKPI.TheKPIProgress.Quarter1Progress;
                    }
                }
            }
        }

        #endregion
    }
}
