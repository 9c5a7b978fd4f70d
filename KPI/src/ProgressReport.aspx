<%@ Page Title="进度上报 - KPI管理平台" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="ProgressReport.aspx.cs" Inherits="KPI.ProgressReport" %>
<%@ Register Src="~/Controls/Messages.ascx" TagPrefix="uc" TagName="Messages" %>
<%@ Register Assembly="CKEditor.NET" Namespace="CKEditor.NET" TagPrefix="CKEditor" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2 class="pagetitle">进度上报</h2>
    <uc:Messages ID="Messages1" runat="server" />
    <table class="formtable">
        <tr>
            <th>KPI内容:</th>
            <td><div class="readonly"><asp:Literal ID="lKPIContent" runat="server" /></div></td>
        </tr>
        <tr>
            <th><asp:Literal ID="lSeason" runat="server" />完成进度:</th>
            <td>
                <CKEditor:CKEditorControl ID="CKEditorProgressContent" runat="server" />
                <asp:RequiredFieldValidator ID="rfvProgressContent" runat="server" ControlToValidate="CKEditorProgressContent"
                    ErrorMessage="请输入完成进度" CssClass="validator" Display="Dynamic" />
                <asp:CustomValidator ID="cusvProgressContent" runat="server" ControlToValidate="CKEditorProgressContent"
                    OnServerValidate="cusvProgressContent_ServerValidate" ErrorMessage="完成进度不能超过300个字"
                    CssClass="validator" Display="Dynamic" />
                <div class="hint">每个季度只能上报一次, 上报后不能再修改; 如需修改, 请在KPI列表中申请修改进度.</div>
            </td>
        </tr>
    </table>
    <div class="buttons">
        <asp:Button ID="btnSubmit" runat="server" Text="上报" CssClass="button" OnClick="btnSubmit_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="返回" CssClass="button" CausesValidation="false" OnClick="btnCancel_Click" />
    </div>
</asp:Content>
