<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><head><title>Linked Table</title></head><body><form id="form1" runat="server">
<p>Parent product family: <w:EditBox id="ebProdData" runat="server" /></p>
<p>Parent table: <w:EditBox id="ebName" runat="server" /></p>
<w:NavigationBar id="nbLinked" runat="server"><w:Button Text="Pick another parent table" Rule="OnLinkedTablePopup" /></w:NavigationBar>
<w:RadioButtonArray id="rbaCardinality" runat="server" Rule="OnRadioCardinalityChanged">
<w:RadioChoice DisplayText="One %Parent% has one %Child%" Value="One" />
<w:RadioChoice DisplayText="One %Parent% has many %Child%" Value="Many" />
</w:RadioButtonArray>
<w:NavigationBar id="NavigationBar1" runat="server">
<w:Button Text="Previous" Rule="OnPreviousCardClicked" PredefinedType="Previous" />
<w:Button Text="Next" Rule="OnNextCardClicked" PredefinedType="Next" />
</w:NavigationBar>
</form></body></html>
