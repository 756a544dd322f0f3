<%@ Control Language="C#" %>
<p>Default value: <w:EditBox id="ebDefaultValue" runat="server" Binding="Column.DefaultValue" /></p>
<p>Size: <w:EditBox id="DataSizeEditBox" runat="server" Binding="Column.DataSize" /></p>
