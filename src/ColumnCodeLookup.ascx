<%@ Control Language="C#" Inherits="Welririx.MetaData.MetaDataWizards.ColumnCodeLookup" %>
<p>Code definition table: <w:EditBox id="ebName" runat="server" /></p>
<w:Grid id="gCodeTable" runat="server" BusinessObject="Table" DataKeyField="TableKey" SelectRule="OnRowSelected">
<w:GridColumn ID="gcKey" DataField="TableKey" HeaderText="Key" />
<w:GridColumn ID="gcProductFam" DataField="ProductFamilyKey" HeaderText="Product Family" />
<w:GridColumn ID="gcCommon" DataField="CommonID" HeaderText="Common Name" />
<w:GridColumn ID="gcDescription" DataField="Description" HeaderText="Description" />
</w:Grid>
<w:NavigationBar id="NavigationBar1" runat="server">
<w:Button Text="Previous" Rule="OnPreviousCodeSearchClick" PredefinedType="Previous" />
<w:Button Text="Add Code Definition" Rule="OnAddCodeDefinition" />
<w:Button Text="Finish" Rule="OnFinishCodeSearchClick" PredefinedType="Finish" />
</w:NavigationBar>
