<%@ Page Language="C#" Inherits="Welririx.MetaData.MetaDataWizards.WizardDatabaseErrors" %>
<html><head><title>Database Errors</title></head><body><form id="form1" runat="server">
<p><w:Label id="Label1" runat="server" Text="The database reported these errors:" /></p>
<w:Grid id="gDatabaseErrors" runat="server">
<w:GridColumn DataField="ReportedError" HeaderText="Reported Error" />
<w:GridColumn DataField="SQLStatement" HeaderText="SQL Statement" />
<w:GridColumn DataField="AddedDateTime" HeaderText="Time" />
</w:Grid>
<w:NavigationBar id="NavigationBar1" runat="server"><w:Button Text="Schema Manager" Rule="OnSchemaManagerClick" /></w:NavigationBar>
</form></body></html>
