<%@ Page Language="C#" Inherits="Welririx.MetaData.MetaDataWizards.ColumnTitleInfo" %>
<html><head><title>Column Title Information</title></head><body><form id="form1" runat="server">
<p>Name: <w:EditBox id="ebName" runat="server" Binding="Column.CommonID" /></p>
<p>Description: <w:EditBox id="DescriptionBox" runat="server" Binding="Column.Description" /></p>
<p><w:CheckBox id="cbRequired" runat="server" Binding="Column.IsRequired" Text="Required" /></p>
<p><w:CheckBox id="ckBooleanDefault" runat="server" Visible="false" Text="Yes / No column" /></p>
<w:NavigationBar id="NavigationBar1" runat="server">
<w:Button Text="Previous" Rule="OnPreviousTitleClicked" PredefinedType="Previous" />
<w:Button Text="Next" Rule="OnNextTitleClicked" PredefinedType="Next" />
</w:NavigationBar>
</form></body></html>
