<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CForgotPassword, PrireNor.UI" %>
<%@ Register TagPrefix="pn" Namespace="PrireNor.UI.WFBase" Assembly="PrireNor.UI" %>
<form id="form1" runat="server">
<pn:CLabel id="lblTitle" runat="server" />
<pn:CLabel id="lblUsername" runat="server" />
<asp:TextBox id="txtUsername" runat="server" />
<pn:CLabel id="lblDomain" runat="server" />
<asp:DropDownList id="cbDomains" runat="server" />
<pn:CLabel id="lblSecretQuestion" runat="server" />
<pn:CLabel id="lblSecretAnswer" runat="server" />
<pn:CImageLink id="lnkBackToLogin" runat="server" />
<pn:CButtonLogin id="btnRecoverPassword" runat="server" />
<pn:CButtonLogin id="btnLookupSecretQuestion" runat="server" />
<tr id="trSecretQuestionField" runat="server"><td><asp:TextBox id="txtSecretQuestion" runat="server" /></td></tr>
<tr id="trSecretAnswerField" runat="server"><td><asp:TextBox id="txtSecretAnswer" runat="server" /><asp:RequiredFieldValidator id="secretAnswerValidator" runat="server" ControlToValidate="txtSecretAnswer" /></td></tr>
<asp:ValidationSummary id="forgotPasswordValidationSummary" runat="server" />
<asp:RequiredFieldValidator id="usernameValidator" runat="server" ControlToValidate="txtUsername" />
<asp:Label id="lblErrorMessage" runat="server" />
<asp:Label id="lblMessage" runat="server" />
</form>
