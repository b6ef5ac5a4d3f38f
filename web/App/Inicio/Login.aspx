<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CLogin, PrireNor.UI" %>
<%@ Register TagPrefix="pn" Namespace="PrireNor.UI.WFBase" Assembly="PrireNor.UI" %>
<form id="form1" runat="server">
<pn:CLabel id="lblUsername1" runat="server" />
<pn:CLabel id="lblPassword1" runat="server" />
<pn:CLabel id="lblDomain1" runat="server" />
<pn:CHyperlink id="CHyperlink1" runat="server" />
<pn:CLabel id="lblTitle" runat="server" />
<asp:TextBox id="txtUsername" runat="server" />
<asp:TextBox id="txtPassword" runat="server" />
<asp:DropDownList id="cbDomains" runat="server" />
<asp:RequiredFieldValidator id="usernameValidator" runat="server" ControlToValidate="txtUsername" />
<asp:RequiredFieldValidator id="passwordValidator" runat="server" ControlToValidate="txtPassword" />
<asp:ValidationSummary id="loginValidationSummary" runat="server" />
<pn:CImageLink id="lnkChangePassword" runat="server" />
<pn:CImageLink id="lnkForgotPassword" runat="server" />
<pn:CImageLink id="lnkLockedAccount" runat="server" />
<pn:CLabel id="lblUsername" runat="server" />
<pn:CLabel id="lblPassword" runat="server" />
<pn:CLabel id="lblChangePassword" runat="server" />
<pn:CLabel id="lblDomain" runat="server" />
<pn:CLabel id="lblForgotPassword" runat="server" />
<pn:CLabel id="lblUnlockAccount" runat="server" />
<pn:CRadioButton id="rbSaveAccountPassword" runat="server" />
<pn:CRadioButton id="rbSaveAccount" runat="server" />
<pn:CRadioButton id="rbAskAlways" runat="server" />
<pn:CButtonLogin id="btnLogin" runat="server" />
<asp:Label id="lblErrorMessage" runat="server" />
<asp:Label id="lblMessage" runat="server" />
</form>
