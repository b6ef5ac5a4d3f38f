<%@ Control Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.BusinessPolicies.Control.CPolicyItemComponents, PrireNor.UI" %>
<%@ Register TagPrefix="bp" Namespace="PrireNor.UI.BusinessPolicies.Control" Assembly="PrireNor.UI" %>
<bp:PolicyItemComponent id="itemComponent1" runat="server" />
<bp:PolicyItemComponent id="contextDefinitions" runat="server" />
<bp:PolicyItemComponent id="functionsBar" runat="server" />
<bp:PolicyItemComponent id="libraryFunctionsBar" runat="server" />
<bp:PolicyItemComponent id="operatorsBar" runat="server" />
<bp:PolicyItemComponent id="definitionsItemBar" runat="server" />
<bp:PolicyItemComponent id="contextDefinitionsBar" runat="server" />
<%= GetDefinitionsTree() %>
<%= GetContextDefinitionsTree() %>
<%= GetOperatorsTree() %>
<%= GetFunctionsTree() %>
<%= GetLibraryFunctionsTree() %>
