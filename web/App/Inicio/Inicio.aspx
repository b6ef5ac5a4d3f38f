<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CInicio, PrireNor.UI" %>
<%= sFolderTree %>
