/*
 * Tests the business object wizard. Next either creates a table in an existing family or stops at
 * a prompt for a new family. It also covers the content page's column grid and the wizard's
 * validation messages. The static helpers Intro, Next, NewTable and RedNames are also used by the
 * other test classes to set up tables.
 */
using System.Linq;
using Xunit;

namespace Welririx.Tests
{
    /// <summary>Jobs 1, 2 and 5: the business object wizard, a new family on the way, the table content page.</summary>
    [Collection("Site")]
    public class TableWizardTests
    {
        readonly SiteFixture site;
        public TableWizardTests(SiteFixture site) { this.site = site; }

        internal static FormClient Intro(SiteFixture site) => site.Client().Get("Default.aspx").Click("OnCreateBusinessObject");

        /// <summary>
        /// The description is the name plus " rows", so Invoice is stored as "Invoice rows".
        /// </summary>
        internal static FormClient Next(FormClient c, string family, string name) =>
            c.Set("ebProductFamily", family).Set("ebName", name).Set("DescriptionBox", name + " rows").Click("OnNextClicked");

        /// <summary>Creates the family through the prompt, then the table, and lands on its content page.</summary>
        internal static FormClient NewTable(SiteFixture site, string family, string name)
        {
            var c = Next(Intro(site), family, name);
            // The prompt appears only for a family that does not exist yet, and confirming it
            // saves the family.
            if (c.Url.AbsolutePath.EndsWith("TableProdFamilyPrompt.aspx")) c.Click("OnSaveProdFamClick");
            Assert.EndsWith("TableContent.aspx", c.Url.AbsolutePath);
            return c;
        }

        /// <summary>
        /// Red name cells mark required columns, such as the key column.
        /// </summary>
        internal static string[] RedNames(FormClient c) => c.Texts("//table[@id='gColumns']//td[@data-field='Name'][contains(@style,'Red')]");

        [Fact]
        public void NewFamilyIsPromptedForAndSaved()
        {
            var c = Next(Intro(site), "Wt2Sales", "Orders");
            Assert.EndsWith("TableProdFamilyPrompt.aspx", c.Url.AbsolutePath);
            Assert.Contains("Wt2Sales", c.Text);
            // The family is not saved until the prompt is confirmed.
            Assert.Null(site.Scalar("SELECT Name FROM ProductFamily WHERE Name = @p0", "Wt2Sales"));

            c.Click("OnSaveProdFamClick");
            Assert.EndsWith("TableContent.aspx", c.Url.AbsolutePath);
            // Families created through the wizard get the owner Acme, unlike the vendor's
            // MetaData.
            Assert.Equal("Acme", site.Scalar("SELECT Owner FROM ProductFamily WHERE Name = @p0", "Wt2Sales"));
            // Table names are stored upper-cased, so Orders becomes ORDERS.
            Assert.Equal("ORDERS", site.Scalar("SELECT t.Name FROM \"Table\" t JOIN ProductFamily f USING (ProductFamilyKey) WHERE f.Name = @p0", "Wt2Sales"));
        }

        [Fact]
        public void DottedFamilyPromptsUnderItsParentOrIsRefused()
        {
            NewTable(site, "Wt2Parent", "Base");
            // A dotted name under an existing parent asks for confirmation. The <i> shows in the
            // page text but not as raw markup in the HTML, so the name is encoded when displayed.
            var c = Next(Intro(site), "Wt2Parent.<i>Kid", "Child");
            Assert.EndsWith("TableProdFamilyPrompt.aspx", c.Url.AbsolutePath);
            Assert.Contains("Wt2Parent.<i>Kid", c.Text);
            Assert.DoesNotContain("<i>Kid", c.Html);
            c.Click("OnCancelProdFamClick");
            Assert.EndsWith("TableWizardIntro.aspx", c.Url.AbsolutePath);
            // Cancelling saves no child family under the parent.
            Assert.Null(site.Scalar("SELECT Name FROM ProductFamily WHERE Name LIKE @p0", "Wt2Parent.%"));

            Next(c, "Wt2Nope.Child", "Child");
            // The part before the dot must be an existing family.
            Assert.Contains("Wt2Nope is not a valid Product Family.", c.Validations);
        }

        [Fact]
        public void TableIsCreatedWithItsKeyColumnInAnExistingFamily()
        {
            NewTable(site, "Wt1Shop", "Customer");
            var c = Next(Intro(site), "Wt1Shop", "Invoice");
            Assert.EndsWith("TableContent.aspx", c.Url.AbsolutePath);
            // The key column is the upper-cased table name followed by KEY, so Invoice gets
            // INVOICEKEY as its only required column.
            Assert.Equal(new[] { "INVOICEKEY" }, RedNames(c));
            Assert.Equal("Invoice rows", site.Scalar("SELECT Description FROM \"Table\" WHERE CommonID = @p0", "Invoice"));
            Assert.Equal(1L, site.Scalar("SELECT IsRequired FROM \"Column\" c JOIN \"Table\" t USING (TableKey) WHERE t.CommonID = @p0 AND c.Name = @p1", "Invoice", "INVOICEKEY"));
        }

        [Fact]
        public void ContentPageListsColumnsByNameAndFinishReturnsToTheSchemaManager()
        {
            NewTable(site, "Wt5Shop", "Item").Click("OnFinishContentApplet");
            var key = site.Scalar("SELECT TableKey FROM \"Table\" WHERE CommonID = @p0", "Item");
            site.Query("INSERT INTO \"Column\" (TableKey, CommonID, Name, SqlType) VALUES (@p0, 'Alpha', 'ALPHA', 'VarChar')", key);

            var c = site.Client().Get("Default.aspx").Click("gTables|select|" + key).Click("OnTableContent");
            Assert.EndsWith("TableContent.aspx", c.Url.AbsolutePath);
            // The grid lists columns sorted by name, so ALPHA comes before ITEMKEY.
            Assert.Equal(new[] { "ALPHA", "ITEMKEY" }, c.Texts("//table[@id='gColumns']//td[@data-field='Name']"));
            Assert.Equal(new[] { "ITEMKEY" }, RedNames(c));
            c.Click("OnFinishContentApplet");
            Assert.EndsWith("MetaDataApplet.aspx", c.Url.AbsolutePath);
        }

        [Theory]
        [InlineData("WtRShop", "Two Words", "No spaces allowed.")]
        [InlineData("WtRShop", "Select", "No database reserved words allowed.")]
        [InlineData("WtRShop", "Stock", "This table name already exists for this product family.")]
        [InlineData("WtRShop", "St.ock", "Period characters \".\" are not allowed in business object names.")]
        [InlineData("Wt R", "Stock", "Product family names cannot include spaces.")]
        [InlineData("9Shop", "Stock", "Product family names cannot start with a number.")]
        [InlineData("", "Stock", "Product family names cannot be empty.")]
        [InlineData("MetaData", "Stock", "The product family you have chosen is already being used as an IPS system product family.")]
        public void NextRefusesWithItsMessage(string family, string name, string message)
        {
            var c = Intro(site);
            // Stock is created once, so the duplicate-name row has an existing table to collide
            // with.
            if (site.Scalar("SELECT 1 FROM \"Table\" WHERE CommonID = 'Stock'") == null) NewTable(site, "WtRShop", "Stock");
            c = Next(Intro(site), family, name);
            Assert.EndsWith("TableWizardIntro.aspx", c.Url.AbsolutePath);
            // A refusal may be shown as a validation message or as a message box, so both are
            // searched.
            Assert.Contains(message, c.Validations.Concat(c.MessageBoxes));
        }
    }
}
