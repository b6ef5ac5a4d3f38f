<%@ WebService Language="C#" Class="PrireNor.Web.Services.CWSVirtualTest, PrireNor.Web.Services" %>
