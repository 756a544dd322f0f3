<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><head><title>Select the Foreign Key Table</title></head><body><form id="form1" runat="server">
<w:Tree id="TableTree" runat="server" SelectRule="OnSelectionChanged" ExpandRule="PopulateNodeChildren" />
<w:NavigationBar id="NavigationBar1" runat="server">
<w:Button Text="Previous" Rule="OnPreviousForeignClick" PredefinedType="Previous" />
<w:Button Text="Create a Table" Rule="OnCreateATableClicked" />
<w:Button ID="SelectButton" Text="Select" Rule="OnSelectForeignKeyFinished" PredefinedType="Finish" />
</w:NavigationBar>
</form></body></html>
