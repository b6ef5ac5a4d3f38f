<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CAsynchDisabledWorkitems, PrireNor.UI" %>
