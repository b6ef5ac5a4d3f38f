<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CUsersActivityFile, PrireNor.UI" %>
