<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CAnalisis, PrireNor.UI" %>
<% DrawForm(); %>
