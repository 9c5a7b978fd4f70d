<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ThemeSelect.ascx.cs" Inherits="KPI.Controls.ThemeSelect" %>
<span class="themeselect">主题:
    <asp:DropDownList ID="ddlTheme" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTheme_SelectedIndexChanged" />
</span>
