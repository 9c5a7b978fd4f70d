<%@ Page Title="工作动态" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="DynamicWorksList.aspx.cs" Inherits="KPI.DynamicWorksList" %>
<%@ Register Src="~/Controls/Messages.ascx" TagPrefix="uc" TagName="Messages" %>
<%@ Register Src="~/Controls/PageingControl.ascx" TagPrefix="uc" TagName="PageingControl" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2 class="pagetitle">工作动态</h2>
    <uc:Messages ID="Messages1" runat="server" />
    <div class="buttons">
        标题:
        <asp:TextBox ID="txttitle" runat="server" MaxLength="500" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" CssClass="button" CausesValidation="false" OnClick="btnSearch_Click" />
        <asp:Button ID="btnDeleteSelected" runat="server" Text="删除选中" CssClass="button" Visible="false" CausesValidation="false"
            OnClientClick="return confirm('确定要删除选中的工作动态吗?');" OnClick="btnDeleteSelected_Click" />
        <% if (btnDeleteSelected.Visible) { %><a href="AddDynamicWork.aspx" class="button">添加工作动态</a><% } %>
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
                        <td><asp:CheckBox ID="chbSelect" runat="server" rel='<%# Eval("WorkNewsID") %>' Visible='<%# btnDeleteSelected.Visible %>' /></td>
                        <td><a href='DynamicWorkDetail.aspx?wnid=<%# Eval("WorkNewsID") %>' title="点击查看明细"><%# HttpUtility.HtmlEncode(Convert.ToString(Eval("WorkNewsTitle"))) %></a></td>
                        <td><%# Eval("WorkNewsAddTime", "{0:yyyy-MM-dd HH:mm}") %></td>
                    </tr>
        </ItemTemplate>
        <FooterTemplate>
                </tbody>
            </table>
        </FooterTemplate>
    </asp:Repeater>
    <uc:PageingControl ID="PageControlPD" runat="server" OnpageIndexchange="PageControlPD_Indexchange" />
</asp:Content>
