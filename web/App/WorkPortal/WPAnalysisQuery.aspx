<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.WorkPortal.CWPAnalysisQuery, PrireNor.UI" %>
<%= TreePageHTML %>
