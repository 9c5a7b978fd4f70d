<%@ Page Title="指标完成情况" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="KPIProgressData.aspx.cs" Inherits="KPI.KPIProgressData" %>
<%@ Register Src="~/Controls/TheGroupKPIProgressData.ascx" TagPrefix="uc" TagName="TheGroupKPIProgressData" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2 class="pagetitle">KPI指标完成情况</h2>
    <div class="buttons">
        <asp:DropDownList ID="ddlGroups" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGroups_SelectedIndexChanged" />
        <asp:Button ID="btnExport" runat="server" Text="导出Excel" CssClass="button" OnClick="btnExport_Click" />
    </div>
    <table class="listtable">
        <thead>
            <tr>
                <th>单位</th>
                <th>序号</th>
                <th>指标内容</th>
                <th>完成情况</th>
            </tr>
        </thead>
        <tbody>
            <asp:Repeater ID="rptGroupKPIProgressData" runat="server" OnItemDataBound="rptGroupKPIProgressData_ItemDataBound">
                <ItemTemplate>
                    <uc:TheGroupKPIProgressData ID="theGroupKPIProgressData1" runat="server" />
                </ItemTemplate>
            </asp:Repeater>
        </tbody>
    </table>
</asp:Content>
