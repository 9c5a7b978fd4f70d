/* KPI管理平台 通用脚本 (需要jQuery) */

// 在页面的消息区显示消息(页面有Messages控件时显示在控件中, 否则显示在母版页的消息区).
function kpi_showMessageBox(msg, isError) {
    var box = jQuery(".messages").first();
    if (box.length === 0) {
        box = jQuery("#sitemessage");
    }
    var item = jQuery("<div></div>").addClass(isError ? "message error" : "message").text(msg);
    box.append(item).show();
}

function showMessage(msg) {
    kpi_showMessageBox(msg, false);
}

function showError(msg) {
    kpi_showMessageBox(msg, true);
}

// 禁止复制和选择文字.
function disableCopy() {
    jQuery(document).on("copy cut selectstart dragstart", function () {
        return false;
    });
    jQuery("body").css({ "user-select": "none", "-webkit-user-select": "none", "-moz-user-select": "none" });
}

// 禁用右键菜单.
function disableContextMenu() {
    jQuery(document).on("contextmenu", function () {
        return false;
    });
}

// 门户用户(单位管理员, 浏览用户)退出前运行, 服务器端无需处理; 不阻止退出的回发.
function logout_click() {
    return true;
}

// 展开/收起: 切换选择器target指定的元素. 返回false, 按钮不回发.
function btnExpand_click(btn, target) {
    jQuery(target).toggle();
    var $btn = jQuery(btn);
    var text = $btn.is("input") ? $btn.val() : $btn.text();
    var newText = null;
    if (text === "展开") {
        newText = "收起";
    } else if (text === "收起") {
        newText = "展开";
    }
    if (newText !== null) {
        if ($btn.is("input")) {
            $btn.val(newText);
        } else {
            $btn.text(newText);
        }
    }
    return false;
}

// 写邮件: 点击已选的收件人(单位或用户)时把它从列表和隐藏字段hfMailRecievers(空格分隔)中移除.
function selectedgroupcontainer_click(el) {
    var container = jQuery(el);
    var value = container.find("input[type='hidden']").first().val();
    var hf = jQuery("input[id$='hfMailRecievers']");
    if (value && hf.length > 0) {
        var left = [];
        var recievers = jQuery.trim(hf.val()).split(/\s+/);
        for (var i = 0; i < recievers.length; i++) {
            if (recievers[i] !== "" && recievers[i] !== value) {
                left.push(recievers[i]);
            }
        }
        hf.val(left.join(" "));
    }
    container.remove();
}

// KPI列表的操作按钮: 确认后调用KPIOperateSvc.asmx的方法, 成功后重新加载列表. 返回false, 链接不跳转.
function kpiOperate(method, id, approved, confirmText) {
    if (confirmText && !confirm(confirmText)) {
        return false;
    }
    var data = '{"id":' + id + (approved === undefined ? "" : ',"approved":' + approved) + "}";
    jQuery.ajax({
        type: "POST", url: "KPIOperateSvc.asmx/" + method, data: data,
        contentType: "application/json; charset=utf-8", dataType: "json",
        success: function (r) {
            if (r && r.d) {
                window.location.reload();
            } else {
                kpiOperateError();
            }
        },
        error: kpiOperateError
    });
    return false;
}

function kpiOperateError() {
    showError("操作失败,请稍后再试或联系技术人员.");
}
