<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CRadicar, PrireNor.UI" %>
<% AddItem(); %>
