<%@ WebService Language="C#" Class="PrireNor.Web.Services.CWorkflowSOAWrapper, PrireNor.Web.Services" %>
