<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CForum, PrireNor.UI" %>
