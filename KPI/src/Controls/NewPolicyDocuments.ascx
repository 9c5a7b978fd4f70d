<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="NewPolicyDocuments.ascx.cs" Inherits="KPI.Controls.NewPolicyDocuments" %>
<div id="fsPolicyDoc" runat="server" class="box">
    <div class="boxtitle">通知公告 <a href="PolicyDocumentsList.aspx" class="hint">更多</a></div>
    <div id="policydoccontainer" runat="server" class="boxbody"></div>
</div>
