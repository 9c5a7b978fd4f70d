<%@ Page Title="修改密码 - KPI管理平台" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="PasswordReset.aspx.cs" Inherits="KPI.PasswordReset" %>
<%@ Register Src="~/Controls/Messages.ascx" TagPrefix="uc" TagName="Messages" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2 class="pagetitle">修改密码</h2>
    <uc:Messages ID="Messages1" runat="server" />
    <table class="formtable">
        <tr>
            <th>旧密码:</th>
            <td>
                <asp:TextBox ID="txtPwdOld" runat="server" TextMode="Password" MaxLength="50" />
                <asp:RequiredFieldValidator ID="rfvPwdOld" runat="server" ControlToValidate="txtPwdOld"
                    ErrorMessage="请输入旧密码" CssClass="validator" Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <th>新密码:</th>
            <td>
                <asp:TextBox ID="txtPwd" runat="server" TextMode="Password" MaxLength="50" />
                <asp:RequiredFieldValidator ID="rfvPwd" runat="server" ControlToValidate="txtPwd"
                    ErrorMessage="请输入新密码" CssClass="validator" Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <th>确认新密码:</th>
            <td>
                <asp:TextBox ID="txtPwdRe" runat="server" TextMode="Password" MaxLength="50" />
                <asp:RequiredFieldValidator ID="rfvPwdRe" runat="server" ControlToValidate="txtPwdRe"
                    ErrorMessage="请再次输入新密码" CssClass="validator" Display="Dynamic" />
                <asp:CompareValidator ID="cvPwd" runat="server" ControlToValidate="txtPwdRe" ControlToCompare="txtPwd"
                    Operator="Equal" Type="String" ErrorMessage="两次输入的新密码不一致" CssClass="validator" Display="Dynamic" />
            </td>
        </tr>
    </table>
    <div class="buttons">
        <asp:Button ID="btnUpdate" runat="server" Text="修改" CssClass="button" OnClick="btnUpdate_Click" />
    </div>
</asp:Content>
