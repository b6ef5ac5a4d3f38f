<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.Analysis.DataAnalyzer.CDataAnalyzerControl, PrireNor.UI.Analysis" %>
<form id="form1" runat="server">
<asp:Label id="downValueLocalizable" runat="server" />
<asp:Label id="upValueLocalizable" runat="server" />
<%= GetHiddens() %>
<%= RenderDimensions() %>
<%= RenderMeasures() %>
</form>
