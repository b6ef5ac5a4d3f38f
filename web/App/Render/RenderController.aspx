<%@ Page Language="C#" Inherits="PrireNor.Render.Old.RenderController, PrireNor.Render" %>
<% ProcessRequest(); %>
