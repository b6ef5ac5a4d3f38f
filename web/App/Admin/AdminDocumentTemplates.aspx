<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CAdminDocumentTemplates, PrireNor.UI" %>
<form id="form1" runat="server">
<asp:HiddenField id="hdfMessage" runat="server" />
<asp:HiddenField id="hdfOperation" runat="server" />
<asp:FileUpload id="fuBdtFile" runat="server" />
<asp:Button id="btnLoad" runat="server" OnClick="btnLoad_Click" />
<%= RenderTemplates() %>
<%= RenderDocumentBindings() %>
</form>
