<%@ Control Language="C#" %>
<p>Product family: <w:EditBox id="ebName" runat="server" Binding="ProductFamily.Name" /></p>
<w:Grid id="gFamilies" runat="server" BusinessObject="ProductFamily" DataKeyField="ProductFamilyKey">
<w:GridColumn DataField="Name" HeaderText="Name" />
<w:GridColumn DataField="Owner" HeaderText="Owner" />
</w:Grid>
