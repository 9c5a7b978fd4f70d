<%@ Page Title="写邮件 - KPI管理平台" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="WriteMail.aspx.cs" Inherits="KPI.WriteMail" ValidateRequest="false" %>
<%@ Register Src="~/Controls/Messages.ascx" TagPrefix="uc" TagName="Messages" %>
<%@ Register Src="~/Controls/GroupUsers.ascx" TagPrefix="uc" TagName="GroupUsers" %>
<%@ Register Assembly="CKEditor.NET" Namespace="CKEditor.NET" TagPrefix="CKEditor" %>
<asp:Content ID="Content1" ContentPlaceHolderID="HeadContent" runat="server">
    <script type="text/javascript">
        // 收件人: 单位ID或用户名, 以空格分隔保存在hfMailRecievers中; 已选的每一项显示为
        // div.selectedgroupcontainer > span.selectedgroup + input[type=hidden], 点击移除(selectedgroupcontainer_click).
        function writemail_recievers() {
            return $("input[id$='hfMailRecievers']");
        }
        function writemail_container() {
            return $("[id$='writemail_recievercontainer_recievers']");
        }
        function writemail_hasreciever(value) {
            var list = $.trim(writemail_recievers().val()).split(" ");
            return $.inArray(value, list) >= 0;
        }
        function writemail_addgroup(groupID, groupName) {
            if (!groupID) {
                return;
            }
            if (!writemail_hasreciever(groupID)) {
                var hf = writemail_recievers();
                hf.val($.trim($.trim(hf.val()) + " " + groupID));
            }
            if (writemail_container().find("input[type='hidden'][value='" + groupID + "']").length == 0) {
                var item = $("<div class='selectedgroupcontainer' onclick='selectedgroupcontainer_click(this);' title='点击移除'></div>");
                item.append($("<span class='selectedgroup'></span>").text(groupName));
                item.append($("<input type='hidden' />").attr("id", "group" + groupID).val(groupID));
                writemail_container().append(item);
            }
        }
        $(function () {
            $("#groupusers a[data-group]").click(function () {
                writemail_addgroup($(this).find("input[type='hidden']").val(), $.trim($(this).text()));
            });
        });
    </script>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="MainContent" runat="server">
    <h2 class="pagetitle">写邮件</h2>
    <uc:Messages ID="Messages1" runat="server" />
    <table class="formtable">
        <tr>
            <th>收件人:</th>
            <td>
                <div id="writemail_recievercontainer_recievers" runat="server"></div>
                <asp:HiddenField ID="hfMailRecievers" runat="server" />
                <span class="hint">点击下列单位添加收件人(邮件发给该单位的收文人), 点击已选的收件人将其移除.</span>
                <uc:GroupUsers ID="GroupUsers1" runat="server" />
            </td>
        </tr>
        <tr>
            <th>主题:</th>
            <td>
                <asp:TextBox ID="txtMailSubject" runat="server" MaxLength="200" Columns="60" />
                <asp:RequiredFieldValidator ID="rfvMailSubject" runat="server" ControlToValidate="txtMailSubject"
                    ErrorMessage="请输入邮件主题" CssClass="validator" Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <th>附件:</th>
            <td>
                <asp:FileUpload ID="fuMailAtt" runat="server" />
                <span class="hint">(不超过10MB)</span>
            </td>
        </tr>
        <tr>
            <th>内容:</th>
            <td>
                <CKEditor:CKEditorControl ID="CKEditorMailContent" runat="server" />
            </td>
        </tr>
    </table>
    <div class="buttons">
        <asp:Button ID="btnSend" runat="server" Text="发送" CssClass="button" OnClick="btnSend_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="取消" CssClass="button" CausesValidation="false" OnClick="btnCancel_Click" />
    </div>
</asp:Content>
