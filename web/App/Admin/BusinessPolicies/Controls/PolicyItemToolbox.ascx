<%@ Control Language="C#" Inherits="PrireNor.UI.BusinessPolicies.Control.CPolicyItemToolbox, PrireNor.UI" %>
<%@ Register TagPrefix="uc" TagName="CPolicyItemProperties" Src="~/App/Admin/BusinessPolicies/Controls/PolicyItemProperties.ascx" %>
<%@ Register TagPrefix="uc" TagName="CPolicyItemVocabularyContext" Src="~/App/Admin/BusinessPolicies/Controls/PolicyItemVocabularyContext.ascx" %>
<%@ Register TagPrefix="uc" TagName="CPolicyItemComponents" Src="~/App/Admin/BusinessPolicies/Controls/PolicyItemComponents.ascx" %>
<uc:CPolicyItemProperties id="itemProperties" runat="server" />
<uc:CPolicyItemVocabularyContext id="itemVocabularyContext" runat="server" />
<uc:CPolicyItemComponents id="itemComponents" runat="server" />
