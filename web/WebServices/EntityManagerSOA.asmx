<%@ WebService Language="C#" Class="PrireNor.Web.Services.CEntitySOAWrapper, PrireNor.Web.Services" %>
