<%@ Page Language="C#" Inherits="Welririx.MetaData.MetaDataWizards.ColumnEdit" %>
<html><head><title>Edit Column</title></head><body><form id="form1" runat="server">
<p>Name: <w:EditBox id="ebName" runat="server" Binding="Column.CommonID" /></p>
<p>Description: <w:EditBox id="DescriptionBox" runat="server" Binding="Column.Description" /></p>
<p><w:CheckBox id="cbRequired" runat="server" Binding="Column.IsRequired" Text="Required" /></p>
<p>Grid search order: <w:EditBox id="GridSearchOrderEditBox" runat="server" Binding="Column.ShowSearchOrder" /></p>
<p>Criteria search order: <w:EditBox id="CriteriaSearchOrderEditBox" runat="server" Binding="Column.UseSearchOrder" /></p>
<w:UserControlContainer id="uccExtraInfo" runat="server" />
<w:NavigationBar id="NavigationBar1" runat="server">
<w:Button Text="Cancel" Rule="OnCloseColumnWizClick" PredefinedType="Cancel" />
<w:Button Text="Save" Rule="OnSaveEditColClick" PredefinedType="OK" />
</w:NavigationBar>
</form></body></html>
