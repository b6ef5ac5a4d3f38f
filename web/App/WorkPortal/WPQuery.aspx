<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CWPQuery, PrireNor.UI" %>
<%= TreePageHTML %>
