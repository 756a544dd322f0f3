<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in for the platform: the search page holding a search applet's view. --%>
<html><head><title>Search</title></head><body><form id="form1" runat="server">
<w:UserControlContainer id="uccSearch" runat="server" />
<w:NavigationBar id="nbSearch" runat="server"><w:Button Text="Search" Rule="PerformSearch" /></w:NavigationBar>
</form></body></html>
