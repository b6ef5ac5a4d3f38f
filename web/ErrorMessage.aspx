<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CErrorMessage, PrireNor.UI" %>
<form id="form1" runat="server">
<asp:Literal id="litError" runat="server" />
<asp:Label id="lblTitle" runat="server" />
<asp:Label id="lblError" runat="server" />
</form>
