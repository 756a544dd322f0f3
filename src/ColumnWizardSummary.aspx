<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><head><title>Column Wizard Summary</title></head><body><form id="form1" runat="server">
<w:SubProcessBox id="spbColSummary" runat="server" />
<w:NavigationBar id="NavigationBar1" runat="server">
<w:Button Text="Schema Manager" Rule="OnSchemaManagerClick" />
<w:Button Text="Finish" Rule="OnCloseColumnWizClick" PredefinedType="Finish" />
</w:NavigationBar>
</form></body></html>
