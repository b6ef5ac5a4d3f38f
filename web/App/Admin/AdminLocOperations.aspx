<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CAdminLocOperations, PrireNor.UI" %>
