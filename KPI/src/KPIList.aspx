<%@ Page Title="KPI指标" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="KPIList.aspx.cs" Inherits="KPI.KPIList" %>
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
                <uc:GroupNav ID="groupNav" runat="server" NavPage="~/KPIList.aspx" />
            </div>
        </div>
    </div>
    <div style="overflow: hidden;">
        <h2 class="pagetitle"><%= DateTime.Now.Year %>年度KPI指标</h2>
        <asp:Repeater ID="rptGroupKPIs" runat="server" OnItemDataBound="rptGroupKPIs_ItemDataBound">
            <ItemTemplate>
                <uc:TheGroupKPIs ID="theGroupKPIs1" runat="server" />
            </ItemTemplate>
        </asp:Repeater>
    </div>
    <div style="clear: both;"></div>
</asp:Content>
