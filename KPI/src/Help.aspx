<%@ Page Title="帮助 - KPI管理平台" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="Help.aspx.cs" Inherits="KPI.Help" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2 class="pagetitle">帮助</h2>
    <div id="contentforunitadministrator" runat="server" visible="false" class="readonly">
        <h3>单位管理员</h3>
        <ol>
            <li>从门户进入本平台, 无需另行登录.</li>
            <li>在"KPI - 新建KPI"中填写本单位今年的KPI, 可"保存"或"保存并继续"; 新建的KPI提交管理员审核.</li>
            <li>在"KPI - KPI列表"中查看本单位的KPI: 审核前或审核未通过时可修改、删除; 审核通过后如需修改, 先申请修改, 申请通过后修改, 修改后的KPI再经管理员审核.</li>
            <li>每季度在KPI的开始和完成时间内上报本季度进度, 上报后不能再改; 如需修改, 先申请修改进度, 申请通过后修改, 修改后的进度经管理员审核.</li>
            <li>"历史数据"中可查看往年的KPI.</li>
            <li>"邮件"中可收发站内邮件, 有未读邮件时菜单中显示未读数.</li>
        </ol>
    </div>
    <div id="contentforadministrator" runat="server" visible="false" class="readonly">
        <h3>管理员</h3>
        <ol>
            <li>在"KPI - KPI列表"中按单位查看今年的KPI, 审核新建的KPI、KPI修改申请和修改后的KPI(对照原KPI同意或不同意).</li>
            <li>审核进度修改申请和修改后的进度.</li>
            <li>年终对KPI进行考核, 填写考核结果和备注.</li>
            <li>"进度数据"中按全部单位、类别或单个单位查看进度, 并可导出Excel.</li>
            <li>"工作动态"和"政策文档"中可新增、修改、删除.</li>
            <li>"邮件"中可收发站内邮件; 页面顶部"修改密码"可修改自己的密码.</li>
        </ol>
    </div>
    <div id="contentforvisitors" runat="server" visible="false" class="readonly">
        <h3>督查用户和浏览用户</h3>
        <ol>
            <li>首页中可浏览各单位今年的KPI、工作动态和政策文档.</li>
            <li>督查用户可在"KPI"中查看各单位的KPI列表和历史数据, 并可在页面顶部"修改密码".</li>
            <li>"工作动态"和"政策文档"中可查看详细内容.</li>
        </ol>
    </div>
</asp:Content>
