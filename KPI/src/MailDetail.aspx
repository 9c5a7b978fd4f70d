<%@ Page Title="邮件 - KPI管理平台" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="MailDetail.aspx.cs" Inherits="KPI.MailDetail" %>
<%@ Register Src="~/Controls/Messages.ascx" TagPrefix="uc" TagName="Messages" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2 class="pagetitle">查看邮件</h2>
    <uc:Messages ID="Messages1" runat="server" />
    <table class="formtable">
        <tr>
            <th>主题:</th>
            <td><asp:Literal ID="lMailSubject" runat="server" Mode="Encode" /></td>
        </tr>
        <tr>
            <th>发件人:</th>
            <td><asp:Literal ID="lMailSender" runat="server" Mode="Encode" /></td>
        </tr>
        <tr>
            <th>发送时间:</th>
            <td><asp:Literal ID="lMailSentTime" runat="server" /></td>
        </tr>
        <tr>
            <th>附件:</th>
            <td><a id="hlMailAttFile" runat="server" target="_blank"></a></td>
        </tr>
        <tr>
            <th>内容:</th>
            <td><div class="readonly"><asp:Literal ID="lMailContent" runat="server" /></div></td>
        </tr>
    </table>
    <div class="buttons">
        <asp:Button ID="btnReply" runat="server" Text="回复" CssClass="button" CausesValidation="false" OnClick="btnReply_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="删除" CssClass="button" CausesValidation="false" OnClientClick="return confirm('确定删除这封邮件吗?');" OnClick="btnDelete_Click" />
        <asp:Button ID="btnBack" runat="server" Text="返回" CssClass="button" CausesValidation="false" OnClick="btnBack_Click" />
    </div>
</asp:Content>
