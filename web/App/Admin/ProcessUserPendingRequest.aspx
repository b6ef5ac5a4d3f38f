<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CProcessUserPendingRequest, PrireNor.UI" %>
<form id="form1" runat="server">
<asp:TextBox id="txtUsername" runat="server" />
<asp:TextBox id="txtDomain" runat="server" />
<asp:TextBox id="txtEmail" runat="server" />
<asp:TextBox id="txtPassword" runat="server" />
<asp:Button id="btnRamdomPassword" runat="server" />
<asp:CheckBox id="chkLocked" runat="server" />
<asp:CheckBox id="chkEnabled" runat="server" />
<asp:CheckBox id="chkExpired" runat="server" />
<asp:TextBox id="txtObservation" runat="server" />
<asp:Button id="btnUpdate" runat="server" />
<asp:Button id="btnCancel" runat="server" />
</form>
