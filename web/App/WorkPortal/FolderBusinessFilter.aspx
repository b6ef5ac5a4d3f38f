<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.WorkPortal.CWPQueryBusinessFilter, PrireNor.UI" %>
<form id="form1" runat="server">
<asp:DropDownList id="Attributes" runat="server" />
<asp:LinkButton id="btnAddNewValue" runat="server" OnClick="btnAddNewValue_Click" />
<asp:PlaceHolder id="PlaceHolderValues" runat="server" />
</form>
