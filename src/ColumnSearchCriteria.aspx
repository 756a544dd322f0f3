<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><head><title>Column Search Criteria</title></head><body><form id="form1" runat="server">
<p>Grid search order: <w:EditBox id="GridSearchOrderEditBox" runat="server" Binding="Column.ShowSearchOrder" /></p>
<p>Criteria search order: <w:EditBox id="CriteriaSearchOrderEditBox" runat="server" Binding="Column.UseSearchOrder" /></p>
<w:NavigationBar id="nb1" runat="server">
<w:Button Text="Previous" Rule="OnPreviousSearchClick" PredefinedType="Previous" />
<w:Button Text="OK" Rule="OnFinishColumnWizClicked" PredefinedType="OK" />
<w:Button Text="Next" Rule="OnNextSearchClick" PredefinedType="Next" />
</w:NavigationBar>
</form></body></html>
