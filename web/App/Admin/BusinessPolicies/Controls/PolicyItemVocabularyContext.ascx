<%@ Control Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.BusinessPolicies.Control.CPolicyItemVocabularyContext, PrireNor.UI" %>
<%= GetVocabularyContextTree() %>
