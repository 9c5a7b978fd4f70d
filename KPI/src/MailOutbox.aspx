<%@ Page Title="发件箱 - KPI管理平台" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="MailOutbox.aspx.cs" Inherits="KPI.MailOutbox" %>
<%@ Register Src="~/Controls/Messages.ascx" TagPrefix="uc" TagName="Messages" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2 class="pagetitle">发件箱</h2>
    <uc:Messages ID="Messages1" runat="server" />
    <asp:ListView ID="listMails" runat="server" DataKeyNames="MailID" OnItemDataBound="listMails_ItemDataBound">
        <LayoutTemplate>
            <table class="listtable">
                <thead>
                    <tr>
                        <th>选择</th>
                        <th>主题</th>
                        <th>发件人</th>
                        <th>内容</th>
                        <th>发送时间</th>
                        <th>附件</th>
                    </tr>
                </thead>
                <tbody>
                    <asp:PlaceHolder ID="itemPlaceholder" runat="server" />
                </tbody>
            </table>
        </LayoutTemplate>
        <ItemTemplate>
            <tr>
                <td><asp:CheckBox ID="chbSelect" runat="server" /></td>
                <td><asp:HyperLink ID="hlMailDetail" runat="server"><asp:Literal ID="lMailSubject" runat="server" Mode="Encode" /></asp:HyperLink></td>
                <td><asp:Literal ID="lMailSender" runat="server" Mode="Encode" /></td>
                <td><asp:Literal ID="lMailContent" runat="server" Mode="Encode" /></td>
                <td><asp:Literal ID="lMailSentTime" runat="server" /></td>
                <td><asp:Image ID="imgMailAtt" runat="server" ImageUrl="data:image/gif;base64,R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7" AlternateText="附件" ToolTip="有附件" /></td>
            </tr>
        </ItemTemplate>
        <EmptyDataTemplate>
            <p class="hint">发件箱中没有邮件.</p>
        </EmptyDataTemplate>
    </asp:ListView>
    <div class="buttons">
        <asp:Button ID="btnDelete" runat="server" Text="删除选中的邮件" CssClass="button" CausesValidation="false" OnClientClick="return confirm('确定删除选中的邮件吗?');" OnClick="btnDelete_Click" />
    </div>
    <div class="pager">
        <asp:Literal ID="lTotalRecords" runat="server" />
        第 <asp:Literal ID="lPageIndex" runat="server" /> / <asp:Literal ID="lPageCount" runat="server" /> 页
        <asp:LinkButton ID="lbtnPrePage" runat="server" CommandArgument="pre" CausesValidation="false" OnClick="lbtnPaging_Click">上一页</asp:LinkButton>
        <asp:LinkButton ID="lbtnNextPage" runat="server" CommandArgument="next" CausesValidation="false" OnClick="lbtnPaging_Click">下一页</asp:LinkButton>
        转到第 <asp:TextBox ID="txtGotoPage" runat="server" Columns="3" MaxLength="6" /> 页
        <asp:LinkButton ID="lbtnGotoPage" runat="server" CommandArgument="goto" CausesValidation="false" OnClick="lbtnPaging_Click" CssClass="button">GO</asp:LinkButton>
    </div>
</asp:Content>
