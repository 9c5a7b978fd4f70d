<%@ Page Title="历史数据" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="HistoricalData.aspx.cs" Inherits="KPI.HistoricalData" %>
<%@ Register Src="~/Controls/Messages.ascx" TagPrefix="uc" TagName="Messages" %>
<%@ Register Src="~/Controls/GroupNav.ascx" TagPrefix="uc" TagName="GroupNav" %>
<%@ Register Src="~/Controls/TheGroupKPIs.ascx" TagPrefix="uc" TagName="TheGroupKPIs" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <uc:Messages ID="Messages1" runat="server" />
    <div id="groupnavpanel" runat="server" style="float: left; width: 220px; margin-right: 15px;">
        <div class="box">
            <div class="boxtitle">单位导航</div>
            <div class="boxbody">
                <uc:GroupNav ID="groupNav" runat="server" NavPage="~/HistoricalData.aspx" />
            </div>
        </div>
    </div>
    <div style="overflow: hidden;">
        <h2 class="pagetitle">历史数据</h2>
        <div class="buttons">
            年份:
            <asp:DropDownList ID="ddlYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" />
        </div>
        <asp:Repeater ID="rptGroupKPIs" runat="server" OnItemDataBound="rptGroupKPIs_ItemDataBound">
            <ItemTemplate>
                <uc:TheGroupKPIs ID="theGroupKPIs1" runat="server" />
            </ItemTemplate>
        </asp:Repeater>
    </div>
    <div style="clear: both;"></div>
</asp:Content>
