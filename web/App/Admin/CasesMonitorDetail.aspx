<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CCasesMonitorDetail, PrireNor.UI" %>
<% DrawDetailedData(); %>
