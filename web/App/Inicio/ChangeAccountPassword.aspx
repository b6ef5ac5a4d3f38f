<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CChangeAccountPassword, PrireNor.UI" %>
<%@ Register TagPrefix="pn" Namespace="PrireNor.UI.WFBase" Assembly="PrireNor.UI" %>
<form id="form1" runat="server">
<pn:CLabel id="lblTitle" runat="server" />
<pn:CLabel id="lblWelcomeMessage" runat="server" />
<pn:CLabel id="lblSecretQuestion" runat="server" />
<pn:CLabel id="lblSecretAnswer" runat="server" />
<pn:CLabel id="lblUsername" runat="server" />
<pn:CLabel id="lblOldPassword" runat="server" />
<pn:CLabel id="lblNewPassword" runat="server" />
<pn:CLabel id="lblNewPasswordConfirmation" runat="server" />
<pn:CLabel id="lblChangePasswordLink" runat="server" />
<pn:CLabel id="lblDomain" runat="server" />
<pn:CImageLink id="lnkBackToLogin" runat="server" />
<pn:CButtonLogin id="btnChangePassword" runat="server" />
<asp:TextBox id="txtUsername" runat="server" />
<asp:DropDownList id="cbDomains" runat="server" />
<asp:TextBox id="txtPassword" runat="server" />
<asp:TextBox id="txtNewPassword" runat="server" />
<asp:TextBox id="txtNewPasswordConfirmation" runat="server" />
<asp:TextBox id="txtSecretQuestion" runat="server" />
<asp:TextBox id="txtSecretAnswer" runat="server" />
<pn:CLabel id="lblBackToLogin" runat="server" />
<asp:RequiredFieldValidator id="usernameValidator" runat="server" ControlToValidate="txtUsername" />
<asp:RequiredFieldValidator id="newPasswordValidator" runat="server" ControlToValidate="txtNewPassword" />
<asp:CompareValidator id="passwordCompareValidator" runat="server" ControlToValidate="txtNewPasswordConfirmation" ControlToCompare="txtNewPassword" />
<asp:RequiredFieldValidator id="secretQuestionValidator" runat="server" ControlToValidate="txtSecretQuestion" />
<asp:RequiredFieldValidator id="secretAnswerValidator" runat="server" ControlToValidate="txtSecretAnswer" />
<asp:ValidationSummary id="changePasswordValidationSummary" runat="server" />
<asp:Label id="lblErrorMessage" runat="server" />
<asp:Label id="lblMessage" runat="server" />
</form>
