<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.WorkPortal.WPStatusBar, PrireNor.UI" %>
<%= sDelegatesMessage %>
