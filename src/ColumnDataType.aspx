<%@ Page Language="C#" Inherits="Welririx.MetaData.MetaDataWizards.ColumnDataType" %>
<html><head><title>Column Data Type</title></head><body><form id="form1" runat="server">
<p>Data type: <w:DropDownBox id="ddbDataType" runat="server" Binding="Column.SqlType" Rule="OnDataTypeChange" /></p>
<w:UserControlContainer id="uccDescription" runat="server" />
<w:UserControlContainer id="uccExtraInfo" runat="server" />
<w:NavigationBar id="NavigationBar1" runat="server">
<w:Button Text="Previous" Rule="OnPreviousDataTypeClick" PredefinedType="Previous" />
<w:Button Text="Finish" Rule="OnFinishDataTypeClicked" PredefinedType="Finish" />
<w:Button Text="Next" Rule="OnNextDataTypeClick" PredefinedType="Next" />
</w:NavigationBar>
</form></body></html>
