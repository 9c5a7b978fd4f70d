<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Footer.ascx.cs" Inherits="KPI.Controls.Footer" %>
<div class="footer">KPI管理平台</div>
