<%@ Page Language="C#" Inherits="PrireNor.UI.BusinessPolicies.CBusinessPoliciesLoader, PrireNor.UI" %>
