<%@ Control Language="C#" %>
<p>Default value: <w:EditBox id="ebDefaultValue" runat="server" Binding="Column.DefaultValue" /></p>
<p>Precision: <w:EditBox id="DataPrecisionEditBox" runat="server" Binding="Column.DataPrecision" /></p>
<p>Scale: <w:EditBox id="DataScaleEditBox" runat="server" Binding="Column.DataScale" /></p>
