<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CGetFile, PrireNor.UI" %>
