<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CAsynchWorkitemError, PrireNor.UI" %>
<%= GetErrorMessage() %>
