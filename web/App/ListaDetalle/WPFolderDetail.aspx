<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.WorkPortal.WPFolderDetail, PrireNor.UI" %>
<form id="form1" runat="server">
<input type="hidden" id="CaseToDelete" runat="server" />
<%= FolderName %>
<% DrawGrid(); %>
</form>
