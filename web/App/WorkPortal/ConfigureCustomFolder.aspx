<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.WorkPortal.CWPConfigureCustomFolter, PrireNor.UI" %>
<form id="form1" runat="server">
<asp:TextBox id="txtName" runat="server" />
<input type="hidden" id="h_IdWPFolder" runat="server" />
<input type="hidden" id="h_IdWPParentFolder" runat="server" />
</form>
