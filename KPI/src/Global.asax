<%@ Application Codebehind="Global.asax.cs" Inherits="KPI.Global" Language="C#" %>
