<%@ WebHandler Language="C#" Class="PrireNor.UI.WFBiz.CCurrentUserImage, PrireNor.UI" %>
