<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="News.ascx.cs" Inherits="KPI.Controls.News" %>
<div id="fsNews" runat="server" class="box">
    <div class="boxtitle">工作动态 <a href="DynamicWorksList.aspx" class="hint">更多</a></div>
    <div id="newscontainer" runat="server" class="boxbody"></div>
</div>
