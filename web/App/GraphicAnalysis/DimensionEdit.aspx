<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.Analysis.CDimensionEdit, PrireNor.UI.Analysis" %>
<form id="form1" runat="server">
<asp:DropDownList id="ddlProcess" runat="server" />
<asp:Label id="lblFixedDimensions" runat="server" />
<asp:Label id="lblAdministrableDimensions" runat="server" />
<input type="button" id="btnNewDimension" runat="server" />
<asp:Label id="lblDimPropertiesRead" runat="server" />
<asp:Label id="lblNameRead" runat="server" />
<asp:Label id="lblDisplayNameRead" runat="server" />
<asp:Label id="lblDescriptionRead" runat="server" />
<asp:Label id="lblProcessRead" runat="server" />
<asp:Label id="lblEntityPathRead" runat="server" />
<input type="button" id="btnEdit" runat="server" />
<input type="button" id="btnDelete" runat="server" />
<asp:Label id="lblDimPropertiesEdit" runat="server" />
<asp:Label id="lblNameEdit1" runat="server" />
<asp:Label id="lblDisplayNameEdit1" runat="server" />
<asp:Label id="lblDescriptionEdit1" runat="server" />
<asp:Label id="lblProcessEdit1" runat="server" />
<asp:Label id="lblEntityPathEdit1" runat="server" />
<input type="button" id="btnApply" runat="server" />
<input type="button" id="btnCancel" runat="server" />
<input type="hidden" id="hidMsgNoChangesToSave" runat="server" />
<input type="hidden" id="hidMsgIgnoreChanges" runat="server" />
<input type="hidden" id="hidMsgConfirmDelete" runat="server" />
<input type="hidden" id="hidMsgFillAllFields" runat="server" />
<input type="hidden" id="hidMsgConfirmEdit" runat="server" />
<input type="hidden" id="hidMsgOK" runat="server" />
<input type="hidden" id="hidMsgCancel" runat="server" />
<input type="hidden" id="hidMsgNoProcessEntity" runat="server" />
<input type="hidden" id="hidMsgEntityPathTooLong" runat="server" />
<input type="hidden" id="hidMsgMasterEntitiesNotAllowed" runat="server" />
</form>
