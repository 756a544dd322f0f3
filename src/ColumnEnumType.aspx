<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><head><title>Enumeration Collection</title></head><body><form id="form1" runat="server">
<w:Tree id="EnumerationManagerTree" runat="server" />
<w:NavigationBar id="NavigationBar1" runat="server">
<w:Button Text="Previous" Rule="OnPreviousEnumClick" PredefinedType="Previous" />
<w:Button Text="Finish" Rule="OnFinishEnumClick" PredefinedType="Finish" />
</w:NavigationBar>
</form></body></html>
