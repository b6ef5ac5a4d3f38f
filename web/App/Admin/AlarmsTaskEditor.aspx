<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CAlarmTaskAdmin, PrireNor.UI" %>
<form id="form1" runat="server">
<span id="SpanEditorMessages" runat="server"></span>
<span id="SpanListMessages" runat="server"></span>
<span id="SpanRecipientMessages" runat="server"></span>
<span id="SpanTaskDisplayName" runat="server"></span>
<input type="hidden" id="HtmlInputHiddenAction" runat="server" />
<input type="hidden" id="HtmlInputHiddenIdAlarm" runat="server" />
<table id="TableAlarmsForTask" runat="server"></table>
<table id="TableRecipients" runat="server"></table>
<input type="button" id="HtmlInputButtonNewAlarm" runat="server" />
<asp:Button id="BtnAddRecipient" runat="server" />
<asp:Button id="BtnDeleteRecipients" runat="server" />
<asp:Button id="BtnEditAlarms" runat="server" />
<asp:Button id="BtnEnableDisableAlarms" runat="server" />
<input type="button" id="HtmlInputButtonBackToBrowser" runat="server" />
<asp:CheckBox id="CheckBoxToCurrentAssignee" runat="server" />
<asp:DropDownList id="DropDownListRecipients" runat="server" />
<asp:DropDownList id="DropDownListRecurTime" runat="server" />
<asp:RadioButtonList id="RadioButtonListLapseMode" runat="server" />
<asp:RadioButtonList id="RadioButtonListRecurMode" runat="server" />
<asp:RadioButtonList id="RadioButtonListAlarmType" runat="server" />
<asp:TextBox id="TextBoxAlarmTime" runat="server" />
<asp:TextBox id="TextBoxRecurTime" runat="server" />
</form>
