<%@ WebService Language="C#" Class="PrireNor.Web.Services.CQuerySOAWrapper, PrireNor.Web.Services" %>
