<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CUpload, PrireNor.UI" %>
<%@ Register TagPrefix="pn" Namespace="PrireNor.UI.WFBase" Assembly="PrireNor.UI" %>
<form id="SaveAttachedDocs" runat="server">
<span id="spnContents" runat="server"></span>
<span id="spnConfirmation" runat="server"></span>
<span id="spnFileUploadLabel" runat="server"></span>
<span id="SpanErrMsg" runat="server"></span>
<input type="file" id="fileUpload" runat="server" />
<asp:Button id="btnUpload" runat="server" OnClick="OnbtnUpload" />
<span id="lblFieldName" runat="server"></span>
<span id="lblDocsMessage" runat="server"></span>
<pn:CLabel id="lblTo" runat="server" />
<pn:CLabel id="lblSubject" runat="server" />
<pn:CLabel id="lblMessage" runat="server" />
<pn:CLabel id="lblDocsList" runat="server" />
<asp:TextBox id="txtTo" runat="server" />
<asp:TextBox id="txtSubject" runat="server" />
<asp:TextBox id="txtMessage" runat="server" />
<asp:CheckBoxList id="chkDocsList" runat="server" />
<input type="hidden" id="hdnIdEntity" runat="server" />
<input type="hidden" id="hdnIdKey" runat="server" />
<input type="hidden" id="hdnIdAttrib" runat="server" />
<input type="hidden" id="hdnRadNumber" runat="server" />
<pn:CHtmlInputButton id="btnSend" runat="server" OnServerClick="OnbtnSend" />
<pn:CHtmlInputButton id="btnClose" runat="server" />
<pn:CHtmlInputButton id="btnCloseConfirm" runat="server" />
<asp:RequiredFieldValidator id="RequiredTo" runat="server" ControlToValidate="txtTo" />
<asp:RequiredFieldValidator id="RequiredSubject" runat="server" ControlToValidate="txtSubject" />
<asp:RequiredFieldValidator id="RequiredMessage" runat="server" ControlToValidate="txtMessage" />
<asp:CustomValidator id="DocsListValidator" runat="server" OnServerValidate="ValidateDocsListServer" />
<asp:CustomValidator id="ToValidator" runat="server" />
<asp:ValidationSummary id="valSum" runat="server" />
</form>
