<%@ Page Title="工作动态" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="AddDynamicWork.aspx.cs" Inherits="KPI.AddDynamicWork" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2 class="pagetitle"><asp:Literal ID="lTitle" runat="server" /></h2>
    <asp:HiddenField ID="pdAddtime" runat="server" />
    <table class="formtable">
        <tr>
            <th>标题:</th>
            <td>
                <asp:TextBox ID="WorkNewTitle" runat="server" MaxLength="500" Columns="80" />
                <asp:RequiredFieldValidator ID="rfvUserName" runat="server" ControlToValidate="WorkNewTitle"
                    ErrorMessage="请输入标题." CssClass="validator" Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <th>内容:</th>
            <td>
                <asp:TextBox ID="WorkNewContent" runat="server" TextMode="MultiLine" Rows="15" Columns="80" />
            </td>
        </tr>
    </table>
    <div class="buttons">
        <asp:Button ID="btnSave" runat="server" Text="保存" CssClass="button" OnClick="btnSave_Click" />
        <asp:Button ID="btnReturn" runat="server" Text="返回" CssClass="button" Visible="false" CausesValidation="false" OnClick="btnReturn_Click" />
    </div>
    <asp:Literal ID="ltrMsg" runat="server" />
</asp:Content>
