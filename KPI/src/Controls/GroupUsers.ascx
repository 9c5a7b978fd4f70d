<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="GroupUsers.ascx.cs" Inherits="KPI.Controls.GroupUsers" %>
<div id="groupusers">
    <asp:Repeater ID="rptGroupCategory" runat="server" OnItemDataBound="rptGroupCategory_ItemDataBound">
        <ItemTemplate>
            <div>
                <strong><asp:Label ID="lblGroupCategory" runat="server" /></strong>
                <asp:Repeater ID="rptGroup" runat="server">
                    <ItemTemplate>
                        <a href="javascript:void(0);" title="点击添加" data-group="1"><asp:Literal ID="lGroupName" runat="server" /><asp:HiddenField ID="hfGroupID" runat="server" /></a>
                    </ItemTemplate>
                </asp:Repeater>
            </div>
        </ItemTemplate>
    </asp:Repeater>
</div>
