<%@ Control Language="C#" Inherits="PrireNor.UI.WFBiz.WorkPortal.CSelectCategoryItem, PrireNor.UI" %>
<%= GetCategoryContainers() %>
