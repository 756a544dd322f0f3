<%@ Page Language="C#" Inherits="Welririx.MetaData.MetaDataWizards.TableContent" %>
<html><head><title>Table Content Wizard</title></head><body><form id="form1" runat="server">
<w:Grid id="gColumns" runat="server" DataKeyField="Key" EditRule="OnEditColumnClick" DeleteRule="OnDeleteColumnClick">
<w:GridColumn ID="gcName" DataField="Name" HeaderText="Name" />
<w:GridColumn ID="gcCommonID" DataField="CommonID" HeaderText="Common Name" />
<w:GridColumn ID="gcType" DataField="SqlType" HeaderText="Data Type" />
<w:GridColumn ID="gcRequired" DataField="IsRequired" HeaderText="Required" />
<w:GridColumn ID="gcDescription" DataField="Description" HeaderText="Description" />
</w:Grid>
<w:NavigationBar id="NavigationBar1" runat="server">
<w:Button Text="Add Column" Rule="OnAddColumnClick" />
<w:Button Text="Synchronize" Rule="OnSynchronizeClick" />
<w:Button Text="Finish" Rule="OnFinishContentApplet" PredefinedType="Finish" />
</w:NavigationBar>
</form></body></html>
