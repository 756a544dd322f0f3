<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><head><title>Foreign Key Cardinality</title></head><body><form id="form1" runat="server">
<w:RadioButtonArray id="rbaCardinality" runat="server">
<w:RadioChoice DisplayText="One: this table refers to one row of the other table" Value="One" />
<w:RadioChoice DisplayText="Many: the other table holds many rows of this one" Value="Many" />
</w:RadioButtonArray>
<w:NavigationBar id="NavigationBar1" runat="server">
<w:Button Text="Previous" Rule="OnPreviousCardinalityClick" PredefinedType="Previous" />
<w:Button Text="Next" Rule="OnNextCardinalityClick" PredefinedType="Next" />
</w:NavigationBar>
</form></body></html>
