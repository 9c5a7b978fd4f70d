<%@ WebService Language="C#" CodeBehind="KPIOperateSvc.asmx.cs" Class="KPI.KPIOperateSvc" %>
