<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="GroupNav.ascx.cs" Inherits="KPI.Controls.GroupNav" %>
<asp:Repeater ID="rptGroupCategory" runat="server" OnItemDataBound="rptGroupCategory_ItemDataBound">
    <ItemTemplate>
        <div id="groupCategory" runat="server">
            <h4 style="cursor: pointer;" onclick="jQuery(this).next().toggle();"><asp:Label ID="lblGroupCategory" runat="server" /></h4>
            <div id="groupsInCategory" runat="server">
                <asp:Repeater ID="rptGroup" runat="server">
                    <ItemTemplate>
                        <asp:HyperLink ID="hlGroup" runat="server" />
                    </ItemTemplate>
                </asp:Repeater>
            </div>
        </div>
    </ItemTemplate>
</asp:Repeater>
