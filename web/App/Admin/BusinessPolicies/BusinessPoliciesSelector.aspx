<%@ Page Language="C#" Inherits="PrireNor.UI.BusinessPolicies.CBusinessPoliciesSelector, PrireNor.UI" %>
<%= GetSelectorTreeHTML() %>
