<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CErrorMessage, PrireNor.UI" %>
<asp:Literal id="litError" runat="server" />
<asp:Label id="lblTitle" runat="server" />
<asp:Label id="lblError" runat="server" />
