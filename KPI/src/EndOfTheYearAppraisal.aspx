<%@ Page Title="年底考核 - KPI管理平台" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="EndOfTheYearAppraisal.aspx.cs" Inherits="KPI.EndOfTheYearAppraisal" %>
<%@ Register Src="~/Controls/Messages.ascx" TagPrefix="uc" TagName="Messages" %>
<%@ Register Assembly="CKEditor.NET" Namespace="CKEditor.NET" TagPrefix="CKEditor" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2 class="pagetitle">年底考核</h2>
    <uc:Messages ID="Messages1" runat="server" />
    <table class="listtable">
        <thead>
            <tr>
                <th>单位</th>
                <th>KPI内容</th>
                <th>一季度进度</th>
                <th>二季度进度</th>
                <th>三季度进度</th>
                <th>四季度进度</th>
            </tr>
        </thead>
        <tbody>
            <tr>
                <td><asp:Literal ID="lGroup" runat="server" /></td>
                <td>
                    <asp:Literal ID="lKPIContent" runat="server" />
                    <asp:Button ID="btnExpand_KPIContent" runat="server" Text="展开" CssClass="button" CausesValidation="false" UseSubmitBehavior="false" />
                </td>
                <td>
                    <asp:Literal ID="lQuarter1Progress" runat="server" />
                    <asp:Button ID="btnExpand_Quarter1" runat="server" Text="展开" CssClass="button" CausesValidation="false" UseSubmitBehavior="false" />
                </td>
                <td>
                    <asp:Literal ID="lQuarter2Progress" runat="server" />
                    <asp:Button ID="btnExpand_Quarter2" runat="server" Text="展开" CssClass="button" CausesValidation="false" UseSubmitBehavior="false" />
                </td>
                <td>
                    <asp:Literal ID="lQuarter3Progress" runat="server" />
                    <asp:Button ID="btnExpand_Quarter3" runat="server" Text="展开" CssClass="button" CausesValidation="false" UseSubmitBehavior="false" />
                </td>
                <td>
                    <asp:Literal ID="lQuarter4Progress" runat="server" />
                    <asp:Button ID="btnExpand_Quarter4" runat="server" Text="展开" CssClass="button" CausesValidation="false" UseSubmitBehavior="false" />
                </td>
            </tr>
            <tr>
                <td id="cell_kpicontent_progress" runat="server" colspan="6" style="display: none;">
                    <strong>KPI内容:</strong>
                    <div class="readonly"><asp:Literal ID="lKPIContent_Full" runat="server" /></div>
                </td>
            </tr>
            <tr>
                <td id="cell_quarter1progress" runat="server" colspan="6" style="display: none;">
                    <strong>一季度进度:</strong>
                    <div class="readonly"><asp:Literal ID="lQuarter1Progress_Full" runat="server" /></div>
                </td>
            </tr>
            <tr>
                <td id="cell_quarter2progress" runat="server" colspan="6" style="display: none;">
                    <strong>二季度进度:</strong>
                    <div class="readonly"><asp:Literal ID="lQuarter2Progress_Full" runat="server" /></div>
                </td>
            </tr>
            <tr>
                <td id="cell_quarter3progress" runat="server" colspan="6" style="display: none;">
                    <strong>三季度进度:</strong>
                    <div class="readonly"><asp:Literal ID="lQuarter3Progress_Full" runat="server" /></div>
                </td>
            </tr>
            <tr>
                <td id="cell_quarter4progress" runat="server" colspan="6" style="display: none;">
                    <strong>四季度进度:</strong>
                    <div class="readonly"><asp:Literal ID="lQuarter4Progress_Full" runat="server" /></div>
                </td>
            </tr>
        </tbody>
    </table>
    <table class="formtable">
        <tr>
            <th>年底考核:</th>
            <td>
                <CKEditor:CKEditorControl ID="CKEditorEndOfTheYearAssessment" runat="server" />
                <asp:RequiredFieldValidator ID="rfvEndOfTheYearAssessment" runat="server" ControlToValidate="CKEditorEndOfTheYearAssessment"
                    ErrorMessage="请输入年底考核意见" CssClass="validator" Display="Dynamic" />
                <asp:CustomValidator ID="cusvEndOfTheYearAssessment" runat="server" ControlToValidate="CKEditorEndOfTheYearAssessment"
                    OnServerValidate="cusvEndOfTheYearAssessment_ServerValidate" ErrorMessage="年底考核意见不能超过1000个字"
                    CssClass="validator" Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <th>考核结果:</th>
            <td>
                <asp:RadioButtonList ID="rblKPIProgressState" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                    <asp:ListItem Value="优秀" Text="优秀" Selected="True" />
                    <asp:ListItem Value="良好" Text="良好" />
                    <asp:ListItem Value="合格" Text="合格" />
                    <asp:ListItem Value="不合格" Text="不合格" />
                </asp:RadioButtonList>
            </td>
        </tr>
        <tr>
            <th>备注:</th>
            <td>
                <asp:TextBox ID="txtKPIProgressRemark" runat="server" TextMode="MultiLine" Rows="4" Columns="60" />
            </td>
        </tr>
    </table>
    <div class="buttons">
        <asp:Button ID="btnSubmit" runat="server" Text="提交" CssClass="button" OnClick="btnSubmit_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="返回" CssClass="button" CausesValidation="false" OnClick="btnCancel_Click" />
    </div>
</asp:Content>
