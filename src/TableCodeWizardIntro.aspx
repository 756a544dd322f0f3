<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><head><title>Create Code Definition Wizard</title></head><body><form id="form1" runat="server">
<p>Product family: <w:EditBox id="ebProductFamily" runat="server" Binding="Table.ProductFamily.Name" /></p>
<p>Name: <w:EditBox id="ebName" runat="server" Binding="Table.CommonID" /></p>
<p>Description: <w:EditBox id="DescriptionBox" runat="server" Binding="Table.Description" /></p>
<w:NavigationBar id="NavigationBar1" runat="server">
<w:Button Text="Schema Manager" Rule="OnSchemaManagerClick" />
<w:Button Text="Next" Rule="OnNextClicked" PredefinedType="Next" />
</w:NavigationBar>
</form></body></html>
