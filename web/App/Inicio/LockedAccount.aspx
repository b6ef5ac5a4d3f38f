<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CLockedAccount, PrireNor.UI" %>
<%@ Register TagPrefix="pn" Namespace="PrireNor.UI.WFBase" Assembly="PrireNor.UI" %>
<form id="form1" runat="server">
<pn:CLabel id="lblTitle" runat="server" />
<pn:CLabel id="lblUsername" runat="server" />
<asp:TextBox id="txtUsername" runat="server" />
<pn:CLabel id="lblDomain" runat="server" />
<asp:DropDownList id="cbDomains" runat="server" />
<pn:CLabel id="lblPassword" runat="server" />
<asp:TextBox id="txtPassword" runat="server" />
<pn:CLabel id="lblObservation" runat="server" />
<asp:TextBox id="txtObservation" runat="server" />
<pn:CImageLink id="lnkBackToLogin" runat="server" />
<pn:CButtonLogin id="btnUnlockAccount" runat="server" />
<asp:RequiredFieldValidator id="usernameValidator" runat="server" ControlToValidate="txtUsername" />
<asp:RequiredFieldValidator id="observationValidator" runat="server" ControlToValidate="txtObservation" />
<asp:ValidationSummary id="lockedAccountValidationSummary" runat="server" />
<asp:Label id="lblErrorMessage" runat="server" />
<asp:Label id="lblMessage" runat="server" />
</form>
