<%@ WebService Language="C#" Class="PrireNor.Web.Services.CWSCache, PrireNor.Web.Services" %>
