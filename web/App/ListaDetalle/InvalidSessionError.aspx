<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CInvalidSessionError, PrireNor.UI" %>
<%= GetErrorMessage() %>
