<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="PageingControl.ascx.cs" Inherits="KPI.Controls.PageingControl" %>
<div class="pager">
    <asp:Literal ID="lTotalRecords" runat="server" />
    第 <asp:Literal ID="lPageIndex" runat="server" Text="1" /> 页 / 共 <asp:Literal ID="lPageCount" runat="server" /> 页
    <asp:LinkButton ID="btnpre" runat="server" CausesValidation="false" OnClick="btnpre_Click">上一页</asp:LinkButton>
    <asp:LinkButton ID="btnnext" runat="server" CausesValidation="false" OnClick="btnnext_Click">下一页</asp:LinkButton>
    转到第 <asp:TextBox ID="txtGotoPage" runat="server" Columns="3" MaxLength="9" /> 页
    <asp:LinkButton ID="lbtnGotoPage" runat="server" CausesValidation="false" OnClick="lbtnGotoPage_Click">跳转</asp:LinkButton>
</div>
