<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="directpage.aspx.cs" Inherits="KPI.directpage" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>KPI管理平台</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
