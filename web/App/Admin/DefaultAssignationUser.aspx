<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CDefaultAssignationUser, PrireNor.UI" %>
<%@ Register TagPrefix="pn" Namespace="PrireNor.UI.WFBase" Assembly="PrireNor.UI" %>
<%@ Register TagPrefix="uc" TagName="CSelectCategoryItem" Src="~/App/Controls/SelectCategoryItem.ascx" %>
<form id="form1" runat="server">
<pn:CLabel id="Clabel1" runat="server" />
<pn:CLabel id="Clabel3" runat="server" />
<pn:CLabel id="Clabel4" runat="server" />
<pn:CLabel id="Clabel5" runat="server" />
<pn:CButton id="BtnSave" runat="server" />
<pn:CButton id="BtnNewUser" runat="server" />
<pn:CButton id="BtnClearUser" runat="server" />
<asp:TextBox id="hdnBossUserId" runat="server" />
<asp:TextBox id="hdnOldBossUserId" runat="server" />
<asp:TextBox id="h_idWFClassUserDefault" runat="server" />
<asp:TextBox id="h_AdminDefaultAssign" runat="server" />
<span id="SpanHeader" runat="server"></span>
<asp:DropDownList id="I_ORGANIZATION" runat="server" />
<uc:CSelectCategoryItem id="selectCategoryControl" runat="server" />
<%= GetDefaultUserAssignedToWfClass() %>
</form>
