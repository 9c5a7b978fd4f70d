<%@ Page Title="KPI修改审核 - KPI管理平台" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="KPIDetail.aspx.cs" Inherits="KPI.KPIDetail" %>
<%@ Register Src="~/Controls/Messages.ascx" TagPrefix="uc" TagName="Messages" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2 class="pagetitle">KPI修改对比</h2>
    <uc:Messages ID="Messages1" runat="server" />
    <table class="listtable">
        <thead>
            <tr>
                <th>项目</th>
                <th>原KPI</th>
                <th>修改后的KPI</th>
            </tr>
        </thead>
        <tbody>
            <tr>
                <th>KPI内容</th>
                <td><asp:Literal ID="lorgKPIContent" runat="server" /></td>
                <td><asp:Literal ID="lUpdatedKPIContent" runat="server" /></td>
            </tr>
            <tr>
                <th>行动计划</th>
                <td><asp:Literal ID="lorgKPIActionPlan" runat="server" /></td>
                <td><asp:Literal ID="lUpdatedKPIActionPlan" runat="server" /></td>
            </tr>
            <tr>
                <th>开始时间</th>
                <td><asp:Literal ID="lorgKPIStartTime" runat="server" /></td>
                <td><asp:Literal ID="lUpdatedKPIStartTime" runat="server" /></td>
            </tr>
            <tr>
                <th>完成时间</th>
                <td><asp:Literal ID="lorgKPIFinishTime" runat="server" /></td>
                <td><asp:Literal ID="lUpdatedKPIFinishTime" runat="server" /></td>
            </tr>
            <tr>
                <th>责任部门</th>
                <td><asp:Literal ID="lorgKPIResponseDept" runat="server" /></td>
                <td><asp:Literal ID="lUpdatedKPIResponseDept" runat="server" /></td>
            </tr>
            <tr>
                <th>责任人</th>
                <td><asp:Literal ID="lorgKPIResponsablePerson" runat="server" /></td>
                <td><asp:Literal ID="lUpdatedKPIResponsablePerson" runat="server" /></td>
            </tr>
            <tr>
                <th>责任人电话</th>
                <td><asp:Literal ID="lorgKPIRPTel" runat="server" /></td>
                <td><asp:Literal ID="lUpdatedKPIRPTel" runat="server" /></td>
            </tr>
            <tr>
                <th>责任领导</th>
                <td><asp:Literal ID="lorgKPIResponsibleLeadership" runat="server" /></td>
                <td><asp:Literal ID="lUpdatedKPIResponsibleLeadership" runat="server" /></td>
            </tr>
            <tr>
                <th>责任领导电话</th>
                <td><asp:Literal ID="lorgKPIRLTel" runat="server" /></td>
                <td><asp:Literal ID="lUpdatedKPIRLTel" runat="server" /></td>
            </tr>
        </tbody>
    </table>
    <div class="buttons">
        <asp:Button ID="btnAgree" runat="server" Text="同意" CssClass="button" Visible="false" CausesValidation="false"
            OnClientClick="return confirm('确定同意这条KPI的修改吗?');" OnClick="btnAgree_Click" />
        <asp:Button ID="btnNotAgree" runat="server" Text="不同意" CssClass="button" Visible="false" CausesValidation="false"
            OnClientClick="return confirm('确定不同意这条KPI的修改吗?');" OnClick="btnNotAgree_Click" />
        <asp:Button ID="btnReturn" runat="server" Text="返回" CssClass="button" CausesValidation="false" OnClick="btnReturn_Click" />
    </div>
</asp:Content>
