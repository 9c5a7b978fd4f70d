<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="TheGroupKPIProgressData.ascx.cs" Inherits="KPI.Controls.TheGroupKPIProgressData" %>
<asp:Repeater ID="rptKPIProgressData" runat="server" OnItemDataBound="rptKPIProgressData_ItemDataBound">
    <ItemTemplate>
        <tr>
            <td id="groupCell" runat="server"><asp:Literal ID="lGroup" runat="server" /></td>
            <td><asp:Literal ID="lRowNum" runat="server" /></td>
            <td><asp:Literal ID="lKPIContent" runat="server" /></td>
            <td><asp:Literal ID="lProgress" runat="server" /></td>
        </tr>
    </ItemTemplate>
</asp:Repeater>
