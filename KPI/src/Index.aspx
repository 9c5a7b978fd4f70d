<%@ Page Title="首页" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="Index.aspx.cs" Inherits="KPI.Index" %>
<%@ Register Src="~/Controls/GroupNav.ascx" TagPrefix="uc" TagName="GroupNav" %>
<%@ Register Src="~/Controls/TheGroupKPIs.ascx" TagPrefix="uc" TagName="TheGroupKPIs" %>
<%@ Register Src="~/Controls/News.ascx" TagPrefix="uc" TagName="News" %>
<%@ Register Src="~/Controls/NewPolicyDocuments.ascx" TagPrefix="uc" TagName="NewPolicyDocuments" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <div style="float: left; width: 220px;">
        <div class="box">
            <div class="boxtitle">单位导航</div>
            <div class="boxbody">
                <uc:GroupNav ID="groupNav" runat="server" NavPage="~/Index.aspx" />
            </div>
        </div>
        <uc:News ID="news1" runat="server" />
        <uc:NewPolicyDocuments ID="newPolicyDocuments1" runat="server" />
    </div>
    <div style="margin-left: 235px;">
        <h2 class="pagetitle"><%= DateTime.Now.Year %>年度KPI指标</h2>
        <asp:Repeater ID="rptGroupKPIs" runat="server" OnItemDataBound="rptGroupKPIs_ItemDataBound">
            <ItemTemplate>
                <uc:TheGroupKPIs ID="theGroupKPIs1" runat="server" />
            </ItemTemplate>
        </asp:Repeater>
    </div>
    <div style="clear: both;"></div>
</asp:Content>
