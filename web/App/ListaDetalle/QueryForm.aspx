<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CQuery, PrireNor.UI" %>
<form id="form1" runat="server">
<span id="SpanHeader" runat="server"></span>
<span id="SpanQueryForm" runat="server"></span>
</form>
