<%@ Page Language="C#" Inherits="Welririx.MetaData.MetaDataWizards.ColumnType" %>
<html><head><title>Column Wizard</title></head><body><form id="form1" runat="server">
<p>Column type: <w:DropDownBox id="ddbTypes" runat="server" Rule="OnSelectColumnType">
<w:DropDownItem Text="Normal" Value="Normal" />
<w:DropDownItem Text="Code Definition Link" Value="CodeDefinitionLink" />
<w:DropDownItem Text="Enumeration" Value="Enumeration" />
<w:DropDownItem Text="Foreign Key Link" Value="ForeignKeyLink" />
</w:DropDownBox></p>
<w:UserControlContainer id="uccDescription" runat="server" />
<w:NavigationBar id="NavigationBar1" runat="server">
<w:Button Text="Close" Rule="OnCloseColumnWizClick" PredefinedType="Cancel" />
<w:Button Text="Next" Rule="OnNextTypeClicked" PredefinedType="Next" />
</w:NavigationBar>
</form></body></html>
