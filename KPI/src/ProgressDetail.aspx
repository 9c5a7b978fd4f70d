<%@ Page Title="进度修改审核 - KPI管理平台" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="ProgressDetail.aspx.cs" Inherits="KPI.ProgressDetail" %>
<%@ Register Src="~/Controls/Messages.ascx" TagPrefix="uc" TagName="Messages" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2 class="pagetitle">进度修改对比</h2>
    <uc:Messages ID="Messages1" runat="server" />
    <table class="formtable">
        <tr>
            <th>KPI内容:</th>
            <td><div class="readonly"><asp:Literal ID="lKPIContent" runat="server" /></div></td>
        </tr>
        <tr>
            <th>原进度:</th>
            <td><div class="readonly"><asp:Literal ID="lProgress" runat="server" /></div></td>
        </tr>
        <tr>
            <th>修改后的进度:</th>
            <td><div class="readonly"><asp:Literal ID="lProgressUpdated" runat="server" /></div></td>
        </tr>
    </table>
    <div class="buttons">
        <asp:Button ID="btnAgree" runat="server" Text="同意" CssClass="button" Visible="false" CausesValidation="false"
            OnClientClick="return confirm('确定同意这条进度的修改吗?');" OnClick="btnAgree_Click" />
        <asp:Button ID="btnNotAgree" runat="server" Text="不同意" CssClass="button" Visible="false" CausesValidation="false"
            OnClientClick="return confirm('确定不同意这条进度的修改吗?');" OnClick="btnNotAgree_Click" />
        <asp:Button ID="btnReturn" runat="server" Text="返回" CssClass="button" CausesValidation="false" OnClick="btnReturn_Click" />
    </div>
</asp:Content>
