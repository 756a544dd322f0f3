<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><head><title>Code Definition Access</title></head><body><form id="form1" runat="server">
<p><w:CheckBox id="cbAccess" runat="server" Text="Add an access item for this code definition table" /></p>
<w:NavigationBar id="NavigationBar1" runat="server">
<w:Button Text="Previous" Rule="OnPreviousCodeAccessClicked" PredefinedType="Previous" />
<w:Button Text="Next" Rule="OnNextCodeAccessClicked" PredefinedType="Next" />
</w:NavigationBar>
</form></body></html>
