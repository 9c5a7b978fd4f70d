<%@ Page Title="通知公告" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="PolicyDocumentDetail.aspx.cs" Inherits="KPI.PolicyDocumentsDetail" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2 class="pagetitle"><asp:Label ID="lbTitle" runat="server" /></h2>
    <p class="hint">发布时间: <asp:Label ID="LbAddtime" runat="server" /></p>
    <div id="PanelDetail" runat="server" class="readonly"></div>
    <div class="buttons">
        <asp:Button ID="btnEdit" runat="server" Text="编辑" CssClass="button" Visible="false" CausesValidation="false" OnClick="btnEdit_Click" />
        <asp:Button ID="btnReturn" runat="server" Text="返回" CssClass="button" CausesValidation="false" OnClick="btnReturn_Click" />
    </div>
</asp:Content>
