<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CJoinSearch, PrireNor.UI" %>
