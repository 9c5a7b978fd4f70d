<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="TheGroupKPIs.ascx.cs" Inherits="KPI.Controls.TheGroupKPIs" %>
<h3><asp:Literal ID="lGroupName" runat="server" /></h3>
<table class="listtable">
    <thead>
        <tr>
            <th>序号</th>
            <th>指标内容</th>
            <th>行动计划</th>
            <th>起止时间</th>
            <th>责任部门</th>
            <th>责任人 / 责任领导</th>
            <th>状态</th>
            <th>季度进度</th>
            <th>操作</th>
        </tr>
    </thead>
    <tbody>
        <asp:Repeater ID="rptKPIs" runat="server" EnableViewState="false">
            <ItemTemplate>
                <tr>
                    <td><%# Container.ItemIndex + 1 %></td>
                    <td><%# Text(Eval("KPIContent") as string) %></td>
                    <td><%# Text(Eval("ActionPlans") as string) %></td>
                    <td><%# DateText(Eval("StartTime") as DateTime?) %><br />至<br /><%# DateText(Eval("FinishTime") as DateTime?) %></td>
                    <td><%# Text(Eval("ResponseDepartment") as string) %></td>
                    <td><%# Text(Eval("ResponsablePerson") as string) %> <%# Text(Eval("RPTel") as string) %><br />
                        <%# Text(Eval("ResponsibleLeadership") as string) %> <%# Text(Eval("RLTel") as string) %></td>
                    <td><%# StateText(Eval("CurrentState") as string) %></td>
                    <td><%# ProgressText(Container.DataItem) %></td>
                    <td><%# ActionsHtml(Container.DataItem) %></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
        <asp:PlaceHolder ID="phNoKPI" runat="server" Visible="false">
            <tr><td colspan="9" class="hint">暂无KPI指标.</td></tr>
        </asp:PlaceHolder>
    </tbody>
</table>
