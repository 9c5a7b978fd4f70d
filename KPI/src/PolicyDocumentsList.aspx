<%@ Page Title="通知公告" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="PolicyDocumentList.aspx.cs" Inherits="KPI.PolicyDocumentsList" %>
<%@ Register Src="~/Controls/Messages.ascx" TagPrefix="uc" TagName="Messages" %>
<%@ Register Src="~/Controls/PageingControl.ascx" TagPrefix="uc" TagName="PageingControl" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2 class="pagetitle">通知公告</h2>
    <uc:Messages ID="Messages1" runat="server" />
    <div class="buttons">
        标题:
        <asp:TextBox ID="txttitle" runat="server" MaxLength="500" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" CssClass="button" CausesValidation="false" OnClick="btnSearch_Click" />
        <asp:Button ID="btnDeleteSelected" runat="server" Text="删除选中" CssClass="button" Visible="false" CausesValidation="false"
            OnClientClick="return confirm('确定要删除选中的通知公告吗?');" OnClick="btnDeleteSelected_Click" />
        <% if (btnDeleteSelected.Visible) { %><a href="PolicyDocuments.aspx" class="button">添加通知公告</a><% } %>
    </div>
    <asp:Repeater ID="RPPolicyDocumentsList" runat="server">
        <HeaderTemplate>
            <table class="listtable">
                <thead>
                    <tr>
                        <th></th>
                        <th>标题</th>
                        <th>发布时间</th>
                    </tr>
                </thead>
                <tbody>
        </HeaderTemplate>
        <ItemTemplate>
                    <tr>
                        <td><asp:CheckBox ID="chbSelect" runat="server" rel='<%# Eval("PolicyDocumentID") %>' Visible='<%# btnDeleteSelected.Visible %>' /></td>
                        <td><a href='PolicyDocumentsDetail.aspx?pdid=<%# Eval("PolicyDocumentID") %>' title="点击查看明细"><%# HttpUtility.HtmlEncode(Convert.ToString(Eval("PolicyDocumentTitle"))) %></a></td>
                        <td><%# Eval("PolicyDocumentAddTime", "{0:yyyy-MM-dd HH:mm}") %></td>
                    </tr>
        </ItemTemplate>
        <FooterTemplate>
                </tbody>
            </table>
        </FooterTemplate>
    </asp:Repeater>
    <uc:PageingControl ID="PageControlPD" runat="server" OnpageIndexchange="PageControlPD_Indexchange" />
</asp:Content>
