<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CAdminLocResources, PrireNor.UI" %>
<%@ Register TagPrefix="pn" Namespace="PrireNor.UI.WFBase" Assembly="PrireNor.UI" %>
<form id="frmAdminLocRes" runat="server">
<pn:CLabel id="CLabel3" runat="server" />
<pn:CButton id="BtnRestartRes" runat="server" />
<pn:CLabel id="CLabel1" runat="server" />
</form>
