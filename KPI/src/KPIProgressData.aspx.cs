/*
 * Gives administrators a report of this year's KPI progress per group, filtered by a drop-down
 * that offers all groups, one group category or a single group. The report can also be exported as
 * an xlsx workbook. BindGroups fills the drop-down once on first load. GetDataSource turns the
 * current selection into a list of groups, and both the repeater binding in Page_PreRender and the
 * export button use it. Because binding happens in PreRender, the repeater reflects a selection
 * changed in the same postback. The export writes one sheet per group through BuildGroupSheet and
 * then ends the response, so the page itself is not rendered.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess.Repository;
using DataAccess.Models;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace KPI {
    public partial class KPIProgressData : BasePage {
        /// <summary>
        /// Created on first use by BindGroups or GetDataSource and disposed in Page_Unload.
        /// </summary>
        private IGroupRepository _GroupRepository;

        protected void Page_Init(object sender, EventArgs e) {
            if (TheCurrentLoginUser == null) {
                Response.Redirect("~/Login.aspx");
            }
            // Only the administrators role may view the page; Response.Redirect ends the request,
            // so no later handler runs for anyone else.
            if (!TheCurrentLoginUser.RoleName.Equals("administrators")) {
                Response.Redirect("~/NoPermission.aspx");
            }
        }
        protected void Page_Load(object sender, EventArgs e) {
            if (!IsPostBack) {
                this.BindGroups();
            }
        }
        protected void btnExport_Click(object sender, EventArgs e) {
            List<Group> listGroups = this.GetDataSource();
            // An empty selection produces no file, and the page renders as usual.
            if (listGroups != null && listGroups.Count > 0) {
                XSSFWorkbook xssfWorkbook = new XSSFWorkbook();
                foreach (Group tempGroup in listGroups) {
                    // Each group becomes its own sheet, named by its short name.
                    ISheet sheet = xssfWorkbook.CreateSheet(tempGroup.GroupShortName);
                    this.BuildGroupSheet(sheet, tempGroup);
                }
                MemoryStream memoryStream = new MemoryStream();
                try {
                    xssfWorkbook.Write(memoryStream);
                    byte[] buffer = memoryStream.ToArray();
                    // The file name is URL-encoded as UTF-8 so the Chinese name survives in the
                    // Content-Disposition header.
                    string filename = HttpUtility.UrlEncode("KPI指标完成情况统计报表.xlsx", System.Text.Encoding.UTF8);
                    HttpContext.Current.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                    HttpContext.Current.Response.ContentType = "application/vnd.ms-excel.12";
                    HttpContext.Current.Response.Charset = "";
                    HttpContext.Current.Response.AddHeader("Content-Disposition", string.Format("attachment;filename={0}", filename));
                    HttpContext.Current.Response.AddHeader("Content-Length", buffer.Length.ToString());
                    // Clear discards any buffered page output before the workbook bytes are
                    // written; the headers added above are kept.
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.BinaryWrite(buffer);
                    // End stops the request here, which keeps the page markup from being appended
                    // after the file bytes.
                    HttpContext.Current.Response.End();
                }
                finally {
                    if (memoryStream != null)
                        memoryStream.Dispose();
                }
            }
        }
        protected void ddlGroups_SelectedIndexChanged(object sender, EventArgs e) {

        }
        protected void rptGroupKPIProgressData_ItemDataBound(object sender, RepeaterItemEventArgs e) {
            Group theGroup = e.Item.DataItem as Group;
            if (theGroup != null) {
                Controls.TheGroupKPIProgressData theGroupKPIProgressData = e.Item.FindControl("theGroupKPIProgressData1") as KPI.Controls.TheGroupKPIProgressData;
                theGroupKPIProgressData.TheGroup = theGroup;
            }
        }
        protected void Page_PreRender(object sender, EventArgs e) {
            this.BindData();
        }
        protected void Page_Unload(object sender, EventArgs e) {
            if (_GroupRepository != null) {
                _GroupRepository.Dispose();
            }
        }
        /// <summary>
        /// 绑定集团和具体部门以供选择.
        /// </summary>
        private void BindGroups() {
            // Runs only while the list is empty, so the items are added once; view state carries
            // them through postbacks.
            if (ddlGroups.Items.Count == 0) {
                // Value 0 means all groups. GetDataSource checks it first because this item's text
                // also contains dashes.
                this.ddlGroups.Items.Add(new ListItem("--------所有单位--------------", "0"));
                if (_GroupRepository == null) {
                    _GroupRepository = new GroupRepository();
                }
                List<Group> listAllGroups = _GroupRepository.GetAllGroups();
                if (listAllGroups != null && listAllGroups.Count > 0) {
                    // 按照group category分组，并且添加到下拉列表中.
                    IEnumerable<GroupCategory> listAllCategories = listAllGroups.Select(g => g.TheGroupCategory).Distinct();
                    if (listAllCategories != null) {
                        List<GroupCategory> listVaildCategories = new List<GroupCategory>();
                        foreach (GroupCategory gcItem in listAllCategories) {
                            if (listVaildCategories.Count(gc => gc.GroupCategoryID == gcItem.GroupCategoryID) == 0) {
                                listVaildCategories.Add(gcItem);
                            }
                        }
                        
                        foreach (GroupCategory gcTemp in listVaildCategories) {
                            // Category items carry the negated ID, so category 3 becomes "-3" and
                            // cannot clash with a positive group ID. Each category item is
                            // followed by the groups in that category, in the order the repository
                            // returned them.
                            ListItem item = new ListItem("--------" + gcTemp.GroupCategoryName + "--------", (-gcTemp.GroupCategoryID).ToString()); // 负值, 与单位的ID区分
                            ddlGroups.Items.Add(item);
                            foreach (Group gTemp in listAllGroups) {
                                if (gTemp.TheGroupCategory.GroupCategoryID == gcTemp.GroupCategoryID) {
                                    ListItem itemTemp = new ListItem(gTemp.GroupName, gTemp.GroupID.ToString());
                                    ddlGroups.Items.Add(itemTemp);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 绑定重复列表数据的方法.
        /// </summary>
        private void BindData() {
            this.rptGroupKPIProgressData.DataSource = GetDataSource();
            this.rptGroupKPIProgressData.DataBind();
        }
        /// <summary>
        /// 根据下拉列表中的数据就改变后的数据来加载数据.
        /// </summary>
        /// <returns>返回的是一个集合，用户下载KPI报表时调用</returns>
        private List<Group> GetDataSource() {
            List<Group> returnList = new List<Group>();
            if (_GroupRepository == null) {
                _GroupRepository = new GroupRepository();
            }
            if (ddlGroups.SelectedValue.Equals("0")) {
                returnList = _GroupRepository.GetGroupWithKPIAndProgressByGroupCategory(0);
            }
            else if (this.ddlGroups.SelectedItem.Text.Contains("---")) {
                // Category entries are recognised by the dashes in their text, and the sign is
                // flipped back, so "-3" gives category 3.
                int gcid = -int.Parse(this.ddlGroups.SelectedValue);
                returnList = _GroupRepository.GetGroupWithKPIAndProgressByGroupCategory(gcid);
            }
            else {
                // Plain group entries carry the group ID itself.
                int groupid = int.Parse(this.ddlGroups.SelectedValue);
                Group theGroup = _GroupRepository.GetTheGroup(groupid);
                if (theGroup != null) {
                    // Keeps only the current year's KPIs from the loaded group before it is
                    // reported.
                    theGroup.ListKPIs = theGroup.ListKPIs.Where(k => k.TheYear == DateTime.Now.Year).ToList(); // 只取本年度的KPI
                    returnList.Add(theGroup);
                }
            }
            return returnList;
        }
        private void BuildGroupSheet(ISheet sheet, Group g)  {  
            if (g != null && sheet != null) {
                //添加表头和表头样式  
                IRow headerRow = sheet.CreateRow(0);
                // The font and styles are created on the workbook for each sheet; the header row
                // uses an 18-point bold font, centred.
                IFont font = sheet.Workbook.CreateFont();
                font.Boldweight = (short)FontBoldWeight.Bold;
                font.FontHeightInPoints = 18;
                ICellStyle headStyle = sheet.Workbook.CreateCellStyle();
                headStyle.SetFont(font);
                headStyle.Alignment = HorizontalAlignment.Center;
                // 完成情况数据样式 - 左对齐.
                ICellStyle leftStyle = sheet.Workbook.CreateCellStyle();
                leftStyle.VerticalAlignment = VerticalAlignment.Top;
                leftStyle.WrapText = true;
                leftStyle.Alignment = HorizontalAlignment.Left;
                // 序号数据样式 - 居中.
                ICellStyle centerStyle = sheet.Workbook.CreateCellStyle();
                centerStyle.Alignment = HorizontalAlignment.Center;

                ICell cell0 = headerRow.CreateCell(0);
                cell0.SetCellValue("单位");
                cell0.CellStyle = headStyle;
                ICell cell1 = headerRow.CreateCell(1);
                cell1.SetCellValue("序号");
                cell1.CellStyle = headStyle;
                ICell cell2 = headerRow.CreateCell(2);
                cell2.SetCellValue("指标内容");
                cell2.CellStyle = headStyle;
                ICell cell3 = headerRow.CreateCell(3);
                cell3.SetCellValue("完成情况");
                cell3.CellStyle = headStyle;

                // rowIndex is declared outside the loop so that, once the loop ends, it equals the
                // number of KPI rows written.
                int rowIndex = 0;
                for (; rowIndex < g.ListKPIs.Count; rowIndex++) {
                    DataAccess.Models.KPI kpi = g.ListKPIs[rowIndex];
                    // 生成一行并设置相应样式.
                    IRow row = sheet.CreateRow(rowIndex + 1);
                    // The unit cell is created on every row but filled only on the first; the
                    // later rows are covered by the merge below.
                    ICell mergeCell0 = row.CreateCell(0);
                    if (rowIndex == 0) {
                        mergeCell0.SetCellValue(g.GroupShortName);
                    }
                    ICell cellNum = row.CreateCell(1);
                    // The sequence number is written as text, starting at 1.
                    cellNum.SetCellValue((rowIndex + 1).ToString()); 
                    cellNum.CellStyle = centerStyle;
                    //在新的sheet中添加数据行[注意string数据类型通过HtmlStripTags方法去掉html标签]  
                    ICell cellContent = row.CreateCell(2); 
                    cellContent.CellStyle = leftStyle;
                    cellContent.SetCellValue(kpi.KPIContent);
                    ICell cellProgressContent = row.CreateCell(3);
                    cellProgressContent.CellStyle = leftStyle;
                    // Shows the latest quarter that has non-blank text, checking Q4 down to Q1,
                    // with HTML tags stripped. With no progress record, or with all four quarters
                    // blank, the cell stays empty.
                    if (kpi.TheKPIProgress != null) {
                        if (!String.IsNullOrWhiteSpace(kpi.TheKPIProgress.Quarter4Progress)) {
                            cellProgressContent.SetCellValue(CommonHelper.HtmlStripTags(kpi.TheKPIProgress.Quarter4Progress));
                        }
                        else if (!String.IsNullOrWhiteSpace(kpi.TheKPIProgress.Quarter3Progress)) {
                            cellProgressContent.SetCellValue(CommonHelper.HtmlStripTags(kpi.TheKPIProgress.Quarter3Progress));
                        }
                        else if (!String.IsNullOrWhiteSpace(kpi.TheKPIProgress.Quarter2Progress)) {
                            cellProgressContent.SetCellValue(CommonHelper.HtmlStripTags(kpi.TheKPIProgress.Quarter2Progress));
                        }
                        else if (!String.IsNullOrWhiteSpace(kpi.TheKPIProgress.Quarter1Progress)) {
                            cellProgressContent.SetCellValue(CommonHelper.HtmlStripTags(kpi.TheKPIProgress.Quarter1Progress));
                        }
                    }
                }
                // Merges column 0 from row 1 to the last data row when there are at least two
                // KPIs. For example, 3 KPIs fill rows 1–3 and leave rowIndex at 3, so rows 1 to 3
                // are merged. A single KPI needs no merge.
                if (rowIndex > 1) {
                    sheet.AddMergedRegion(new CellRangeAddress(1, rowIndex, 0, 0));
                }
                // Column widths are in 1/256 of a character, so 16640 gives 65 characters for both
                // the content and progress columns.
                sheet.SetColumnWidth(2, 16640);
                sheet.SetColumnWidth(3, 16640);
            }  
        }
    }
}
