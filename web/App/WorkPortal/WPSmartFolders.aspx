<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.WorkPortal.CWPSmartFolders, PrireNor.UI" %>
<%= TreePageHTML %>
