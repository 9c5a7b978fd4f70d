<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="IE6Warning.ascx.cs" Inherits="KPI.Controls.IE6Warning" %>
<% if (Request.Browser != null && Request.Browser.Browser == "IE" && Request.Browser.MajorVersion <= 6) { %>
<div class="ie6warning">您正在使用的浏览器版本过低, 部分功能可能无法正常使用, 请升级浏览器.</div>
<% } %>
