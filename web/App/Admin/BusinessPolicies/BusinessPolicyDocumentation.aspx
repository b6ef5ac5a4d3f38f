<%@ Page Language="C#" Inherits="PrireNor.UI.BusinessPolicies.CBusinessPolicyDocumentation, PrireNor.UI" %>
