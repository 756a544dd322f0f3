<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the platform: the table selector's page. --%>
<html><head><title>Select a Table</title></head><body><form id="form1" runat="server">
<w:Grid id="gTables" runat="server" DataKeyField="TableKey" SelectRule="">
<w:GridColumn DataField="Family" HeaderText="Product Family" />
<w:GridColumn DataField="CommonID" HeaderText="Table" />
</w:Grid>
<w:NavigationBar id="nbSelect" runat="server"><w:Button Text="Select" Rule="OnSelectTableClick" /></w:NavigationBar>
</form></body></html>
