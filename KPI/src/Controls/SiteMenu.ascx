<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="SiteMenu.ascx.cs" Inherits="KPI.Controls.SiteMenu" %>
<div id="menucontainer" runat="server" class="menucontainer"></div>
