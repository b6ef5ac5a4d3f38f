<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.BusinessPolicies.CBusinessPolicyRuleTable, PrireNor.UI" %>
<%@ Register TagPrefix="uc" TagName="CPolicyItemToolbox" Src="~/App/Admin/BusinessPolicies/Controls/PolicyItemToolbox.ascx" %>
<form id="form1" runat="server">
<uc:CPolicyItemToolbox id="itemToolbox" runat="server" />
</form>
