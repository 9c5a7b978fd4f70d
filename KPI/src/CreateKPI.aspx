<%@ Page Title="新建KPI - KPI管理平台" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="CreateKPI.aspx.cs" Inherits="KPI.CreateKPI" %>
<%@ Register Src="~/Controls/Messages.ascx" TagPrefix="uc" TagName="Messages" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2 class="pagetitle">新建KPI</h2>
    <uc:Messages ID="Messages1" runat="server" />
    <table class="formtable">
        <tr>
            <th>KPI内容:</th>
            <td>
                <asp:TextBox ID="txtKPIContent" runat="server" TextMode="MultiLine" Rows="6" Columns="60" />
                <asp:RequiredFieldValidator ID="rfvKPIContent" runat="server" ControlToValidate="txtKPIContent"
                    ErrorMessage="请输入KPI内容" CssClass="validator" Display="Dynamic" />
                <asp:CustomValidator ID="cusvKPIContent" runat="server" ControlToValidate="txtKPIContent"
                    OnServerValidate="cusvKPIContent_ServerValidate" ErrorMessage="KPI内容不能超过500个字"
                    CssClass="validator" Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <th>行动计划:</th>
            <td>
                <asp:TextBox ID="txtActionPlan" runat="server" TextMode="MultiLine" Rows="6" Columns="60" />
                <asp:RequiredFieldValidator ID="rfvActionPlan" runat="server" ControlToValidate="txtActionPlan"
                    ErrorMessage="请输入行动计划" CssClass="validator" Display="Dynamic" />
                <asp:CustomValidator ID="cusvActionPlan" runat="server" ControlToValidate="txtActionPlan"
                    OnServerValidate="cusvActionPlan_ServerValidate" ErrorMessage="行动计划不能超过500个字"
                    CssClass="validator" Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <th>开始时间:</th>
            <td>
                <asp:TextBox ID="txtKPIStartTime" runat="server" MaxLength="10" />
                <span class="hint">格式: yyyy-MM-dd</span>
                <asp:RequiredFieldValidator ID="rfvKPIStartTime" runat="server" ControlToValidate="txtKPIStartTime"
                    ErrorMessage="请输入开始时间" CssClass="validator" Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <th>完成时间:</th>
            <td>
                <asp:TextBox ID="txtKPIFinishTime" runat="server" MaxLength="10" />
                <span class="hint">格式: yyyy-MM-dd</span>
                <asp:RequiredFieldValidator ID="rfvKPIFinishTime" runat="server" ControlToValidate="txtKPIFinishTime"
                    ErrorMessage="请输入完成时间" CssClass="validator" Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <th>责任部门:</th>
            <td>
                <asp:TextBox ID="txtKPIResponseDept" runat="server" MaxLength="100" />
                <asp:RequiredFieldValidator ID="rfvKPIResponseDept" runat="server" ControlToValidate="txtKPIResponseDept"
                    ErrorMessage="请输入责任部门" CssClass="validator" Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <th>责任人:</th>
            <td>
                <asp:TextBox ID="txtKPIResponsablePerson" runat="server" MaxLength="50" />
                <asp:RequiredFieldValidator ID="rfvKPIResponsablePerson" runat="server" ControlToValidate="txtKPIResponsablePerson"
                    ErrorMessage="请输入责任人" CssClass="validator" Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <th>责任人电话:</th>
            <td>
                <asp:TextBox ID="txtKPIRPTel" runat="server" MaxLength="50" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtKPIRPTel"
                    ErrorMessage="请输入责任人电话" CssClass="validator" Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <th>责任领导:</th>
            <td>
                <asp:TextBox ID="txtKPIResponsibleLeadership" runat="server" MaxLength="50" />
                <asp:RequiredFieldValidator ID="rfvKPIResponsibleLeadership" runat="server" ControlToValidate="txtKPIResponsibleLeadership"
                    ErrorMessage="请输入责任领导" CssClass="validator" Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <th>责任领导电话:</th>
            <td>
                <asp:TextBox ID="txtKPIRLTel" runat="server" MaxLength="50" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtKPIRLTel"
                    ErrorMessage="请输入责任领导电话" CssClass="validator" Display="Dynamic" />
            </td>
        </tr>
    </table>
    <div class="buttons">
        <asp:Button ID="btnSave" runat="server" Text="保存" CssClass="button" OnClick="btnSave_Click" />
        <asp:Button ID="btnSaveAndContinue" runat="server" Text="保存并继续添加" CssClass="button" OnClick="btnSaveAndContinue_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="取消" CssClass="button" CausesValidation="false" OnClick="btnCancel_Click" />
    </div>
</asp:Content>
