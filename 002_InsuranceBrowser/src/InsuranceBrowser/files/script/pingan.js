// 平安报价页面: 读取报价结果, 交给 window.myExtension.SavePrice(json)
// (出单工作台的任务中心取它提交报价, IE工具栏显示它)。
// 页面上的报价项: id 为 quoteNo(报价单号), bizPremium(商业险保费), forcePremium(交强险保费),
// taxPremium(车船税), totalPremium(保费合计) 的输入框或文本。没有保费合计时不是报价结果页, 什么也不交。
!function () {
    function read(id) {
        var e = document.getElementById(id);
        if (!e)
            return "";
        var v = (e.tagName == "INPUT" || e.tagName == "TEXTAREA") ? e.value : (e.innerText || e.textContent);
        return String(v == null ? "" : v).replace(/^\s+|\s+$/g, "");
    }
    // Written by hand: the IE engine of older pages has no JSON object.
    function quote(s) {
        return '"' + s.replace(/\\/g, "\\\\").replace(/"/g, '\\"').replace(/[\r\n\t]/g, " ") + '"';
    }
    var names = ["quoteNo", "bizPremium", "forcePremium", "taxPremium", "totalPremium"];
    if (read("totalPremium") == "")
        return;
    var parts = [];
    for (var i = 0; i < names.length; i++)
        parts.push(quote(names[i]) + ":" + quote(read(names[i])));
    window.myExtension.SavePrice("{" + parts.join(",") + "}");
}();
