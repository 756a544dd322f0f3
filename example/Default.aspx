<%@ Page Language="C#" Inherits="Welririx.UI.Web.Applet.StartPage" %>
<script runat="server">protected override string RootApplet { get { return "Welririx.MetaData.MetaDataApplet"; } }</script>
