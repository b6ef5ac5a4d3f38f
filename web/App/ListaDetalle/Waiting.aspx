<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CWaiting, PrireNor.UI" %>
<asp:Label id="lblRadnumber" runat="server" />
<asp:Label id="lblProcess" runat="server" />
<% ShowCurrentAsynchTask(); %>
