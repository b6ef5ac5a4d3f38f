<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CLogOff, PrireNor.UI" %>
