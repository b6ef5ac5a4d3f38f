<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CProfilesAdminSearch, PrireNor.UI" %>
