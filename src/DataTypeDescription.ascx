<%@ Control Language="C#" %>
<p><w:Label id="lblDesc" runat="server" /></p>
