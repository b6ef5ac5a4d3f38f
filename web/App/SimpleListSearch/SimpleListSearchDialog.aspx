<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CSimpleListSearch, PrireNor.UI" %>
