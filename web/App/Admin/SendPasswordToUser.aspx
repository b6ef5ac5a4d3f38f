<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CSendPasswordToUser, PrireNor.UI" %>
<form id="form1" runat="server">
<asp:TextBox id="txtTo" runat="server" />
<asp:TextBox id="txtSubject" runat="server" />
<asp:TextBox id="txtBody" runat="server" />
</form>
