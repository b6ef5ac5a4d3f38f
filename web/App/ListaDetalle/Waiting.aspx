<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CWaiting, PrireNor.UI" %>
<form id="form1" runat="server">
<asp:Label id="lblRadnumber" runat="server" />
<asp:Label id="lblProcess" runat="server" />
<% ShowCurrentAsynchTask(); %>
</form>
