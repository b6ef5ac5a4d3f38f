<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CGestion, PrireNor.UI" %>
