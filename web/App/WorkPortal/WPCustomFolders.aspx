<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.WorkPortal.CWPCustomFolders, PrireNor.UI" %>
<%= TreePageHTML %>
