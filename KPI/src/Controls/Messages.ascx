<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Messages.ascx.cs" Inherits="KPI.Controls.Messages" %>
<div class="messages"></div>
