<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CPageFavoritesSearch, PrireNor.UI" %>
