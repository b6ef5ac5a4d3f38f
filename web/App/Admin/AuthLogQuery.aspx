<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CAuthLogQuery, PrireNor.UI" %>
<form id="form1" runat="server">
<asp:DataGrid id="dgAuthLogQueryResult" runat="server" />
<asp:Label id="lblNotFound" runat="server" />
<asp:DropDownList id="cbDomain" runat="server" />
<asp:TextBox id="txtUserName" runat="server" />
<asp:DropDownList id="cbAuthEventType" runat="server" />
<asp:DropDownList id="cbAuthEventSubType" runat="server" />
<asp:Button id="btnSearch" runat="server" />
<% DrawCalendars(); %>
<% WriteValidation(); %>
</form>
