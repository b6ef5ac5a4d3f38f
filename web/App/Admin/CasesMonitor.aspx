<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CCasesMonitor, PrireNor.UI" %>
<%@ Register TagPrefix="ctl" Namespace="PrireNor.UI.Controls" Assembly="PrireNor.UI" %>
<form id="form1" runat="server">
<input type="checkbox" id="chkOnlyUserInformation" runat="server" />
<asp:DropDownList id="ddlArea" runat="server" />
<asp:Button id="btnArea" runat="server" />
<asp:DataGrid id="dgArea" runat="server" />
<input type="hidden" id="h_Area" runat="server" />
<asp:DropDownList id="ddlRole" runat="server" />
<asp:Button id="btnRole" runat="server" />
<asp:DataGrid id="dgRole" runat="server" />
<input type="hidden" id="h_Role" runat="server" />
<asp:DropDownList id="ddlSkill" runat="server" />
<asp:Button id="btnSkill" runat="server" />
<asp:DataGrid id="dgSkill" runat="server" />
<input type="hidden" id="h_Skill" runat="server" />
<ctl:CTreeDropDown id="tddLocation" runat="server" />
<asp:Button id="btnLocation" runat="server" />
<asp:DataGrid id="dgLocation" runat="server" />
<input type="hidden" id="h_Location" runat="server" />
<ctl:CTreeDropDown id="tddPosition" runat="server" />
<asp:Button id="btnPosition" runat="server" />
<asp:DataGrid id="dgPosition" runat="server" />
<input type="hidden" id="h_Position" runat="server" />
</form>
