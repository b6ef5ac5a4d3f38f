<%@ Page Language="C#" Inherits="PrireNor.UI.WFBiz.CSearch, PrireNor.UI" %>
<%@ Register TagPrefix="uc" TagName="CSelectCategoryItem" Src="~/App/Controls/SelectCategoryItem.ascx" %>
<uc:CSelectCategoryItem id="selectCategoryControl" runat="server" />
