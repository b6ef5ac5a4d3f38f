<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.WFBiz.CSaveQueryUsersAndGroups, PrireNor.UI" %>
<select><%= GetGroups() %></select>
