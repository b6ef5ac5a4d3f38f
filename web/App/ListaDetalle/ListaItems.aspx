<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CListaDetalle, PrireNor.UI" %>
<% DrawGrid(); %>
