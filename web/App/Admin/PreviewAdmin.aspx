<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CPreviewAdmin, PrireNor.UI" %>
