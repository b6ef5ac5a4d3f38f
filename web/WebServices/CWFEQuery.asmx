<%@ WebService Language="C#" Class="PrireNor.Web.Services.CWFEQuery, PrireNor.Web.Services" %>
