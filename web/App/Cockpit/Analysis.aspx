<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CAnalysis, PrireNor.UI" %>
