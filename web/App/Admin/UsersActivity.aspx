<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CUsersActivity, PrireNor.UI" %>
<%@ Register TagPrefix="pn" Namespace="PrireNor.UI.WFBase" Assembly="PrireNor.UI" %>
<form id="form1" runat="server">
<pn:CButton id="btnView" runat="server" />
<pn:CButton id="btnGetFile" runat="server" />
<asp:Label id="LblPeriod" runat="server" />
<asp:Label id="LblGetFile" runat="server" />
<% DrawPeriods(); %>
<% DrawUsersTable(); %>
</form>
