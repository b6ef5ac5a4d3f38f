<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CEntityListaDetalle, PrireNor.UI" %>
<% DrawGrid(); %>
