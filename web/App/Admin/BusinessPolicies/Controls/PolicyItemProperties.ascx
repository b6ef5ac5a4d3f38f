<%@ Control Language="C#" Inherits="PrireNor.UI.BusinessPolicies.Control.CPolicyItemProperties, PrireNor.UI" %>
<asp:RadioButtonList id="optEnabled" runat="server" />
<asp:TextBox id="txtName" runat="server" />
<asp:TextBox id="txtDisplayName" runat="server" />
<asp:TextBox id="txtDescription" runat="server" />
<asp:TextBox id="txtPriority" runat="server" />
<asp:TextBox id="txtEnabledFromDate" runat="server" />
<asp:TextBox id="txtEnabledToDate" runat="server" />
