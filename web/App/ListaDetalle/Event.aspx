<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CEvent, PrireNor.UI" %>
<% RenderEvent(); %>
