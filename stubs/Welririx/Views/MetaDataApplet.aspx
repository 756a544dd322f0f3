<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the platform: the schema manager's page. --%>
<html><head><title>Schema Manager</title></head><body><form id="form1" runat="server">
<h1>Schema Manager</h1>
<w:Grid id="gTables" runat="server" DataKeyField="TableKey" SelectRule="">
<w:GridColumn DataField="Family" HeaderText="Product Family" />
<w:GridColumn DataField="Owner" HeaderText="Owner" />
<w:GridColumn DataField="CommonID" HeaderText="Table" />
<w:GridColumn DataField="Type" HeaderText="Type" />
<w:GridColumn DataField="TableStatus" HeaderText="Status" />
</w:Grid>
<w:NavigationBar id="nbFamilies" runat="server">
<w:Button Text="Create Business Object" Rule="OnCreateBusinessObject" />
<w:Button Text="Create Code Definition" Rule="OnCreateCodeDefinition" />
<w:Button Text="Search Vendor Families" Rule="OnSearchVendorFamilies" />
<w:Button Text="Search All Families" Rule="OnSearchAllFamilies" />
</w:NavigationBar>
<p>Selected table:</p>
<w:NavigationBar id="nbTable" runat="server">
<w:Button Text="Table Content" Rule="OnTableContent" />
<w:Button Text="Add Column" Rule="OnAddColumn" />
<w:Button Text="Create Linked Table" Rule="OnCreateLinkedTable" />
</w:NavigationBar>
<p>Product family: <w:EditBox id="ebFamily" runat="server" /></p>
<w:NavigationBar id="nbCompile" runat="server"><w:Button Text="Compile" Rule="OnCompileFamily" /></w:NavigationBar>
</form></body></html>
