<%@ Control Language="C#" %>
<p>Default value: <w:EditBox id="ebDefaultValue" runat="server" Binding="Column.DefaultValue" /></p>
