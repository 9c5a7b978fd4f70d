<%@ Page Title="登录 - KPI管理平台" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="KPI.Login" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2 class="pagetitle">用户登录</h2>
    <table class="formtable">
        <tr>
            <th>用户名:</th>
            <td>
                <asp:TextBox ID="txtUserName" runat="server" MaxLength="50" />
                <asp:RequiredFieldValidator ID="rfvUserName" runat="server" ControlToValidate="txtUserName"
                    ErrorMessage="请输入用户名" CssClass="validator" Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <th>密码:</th>
            <td>
                <asp:TextBox ID="txtPwd" runat="server" TextMode="Password" MaxLength="50" />
                <asp:RequiredFieldValidator ID="rfvPwd" runat="server" ControlToValidate="txtPwd"
                    ErrorMessage="请输入密码" CssClass="validator" Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <th></th>
            <td>
                <asp:CheckBox ID="chbAutoLogin" runat="server" Text="自动登录" />
                <span class="hint">(一个月内有效)</span>
            </td>
        </tr>
    </table>
    <div class="buttons">
        <asp:Button ID="btnLogin" runat="server" Text="登录" CssClass="button" OnClick="btnLogin_Click" />
    </div>
</asp:Content>
