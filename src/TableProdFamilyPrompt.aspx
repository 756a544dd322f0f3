<%@ Page Language="C#" Inherits="Welririx.MetaData.MetaDataWizards.TableProdFamilyPrompt" %>
<html><head><title>New Product Family</title></head><body><form id="form1" runat="server">
<p><w:Label id="lblFamily" runat="server" Text="This product family does not exist. Create the product family" /></p>
<w:NavigationBar id="NavigationBar1" runat="server">
<w:Button Text="Cancel" Rule="OnCancelProdFamClick" PredefinedType="Cancel" />
<w:Button Text="Save" Rule="OnSaveProdFamClick" PredefinedType="OK" />
</w:NavigationBar>
</form></body></html>
