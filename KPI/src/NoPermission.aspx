<%@ Page Title="无权限 - KPI管理平台" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="NoPermission.aspx.cs" Inherits="KPI.NoPermission" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2 class="pagetitle">无权限</h2>
    <p class="readonly">您无权限访问该页面.</p>
    <div class="buttons">
        <a class="button" href="Index.aspx">返回首页</a>
    </div>
</asp:Content>
