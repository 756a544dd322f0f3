/*
 * Tests the family search, the vendor/all owner filter, compiling a family and the Schema Manager
 * buttons, all against the shared site. Families are created through TableWizardTests.NewTable.
 * The results are read from grid cells and message boxes on the pages that were reached.
 */
using System.Linq;
using Xunit;

namespace Welririx.Tests
{
    /// <summary>Jobs 14, 15 and 16: search product families, compile a family, the Schema Manager buttons.</summary>
    [Collection("Site")]
    public class SearchAndCompileTests
    {
        readonly SiteFixture site;
        public SearchAndCompileTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// Reads the Name column cells of whichever results grid the page shows.
        /// </summary>
        static string[] Families(FormClient c) => c.Texts("//td[@data-field='Name']");

        [Fact]
        public void CriteriaNarrowTheFamilies()
        {
            TableWizardTests.NewTable(site, "Sf14Alpha", "Unit");
            TableWizardTests.NewTable(site, "Sf14Beta", "Unit");
            var c = site.Client().Get("Default.aspx").Click("OnSearchAllFamilies");
            Assert.EndsWith("Search.aspx", c.Url.AbsolutePath);
            Assert.Contains("Sf14Beta", Families(c));
            c.Set("ebName", "Sf14A").Click("PerformSearch");
            // The prefix Sf14A matches only Sf14Alpha, so Sf14Beta, which was listed before, drops
            // out.
            Assert.Equal(new[] { "Sf14Alpha" }, Families(c));
        }

        [Theory]
        [InlineData("OnSearchVendorFamilies", false)]
        [InlineData("OnSearchAllFamilies", true)]
        public void OwnerFilterShowsVendorFamiliesUnlessAllAreAsked(string rule, bool all)
        {
            var c = site.Client().Get("Default.aspx");
            // Sf14Own is created only once, so both theory rows share it. Families made by the
            // wizard are owned by Acme.
            if (site.Scalar("SELECT 1 FROM ProductFamily WHERE Name = 'Sf14Own'") == null) TableWizardTests.NewTable(site, "Sf14Own", "Unit");
            c.Click(rule);
            Assert.Contains("MetaData", Families(c));
            // Only the all-families search may list the Acme-owned family. The vendor search still
            // shows MetaData.
            Assert.Equal(all, Families(c).Contains("Sf14Own"));
            Assert.Equal(all, c.Texts("//td[@data-field='Owner']").Contains("Acme"));
        }

        [Fact]
        public void CompileShowsTheCompilerMessagesOneALine()
        {
            TableWizardTests.NewTable(site, "Cp15Good", "Gear").Click("OnSynchronizeClick");
            var c = site.Client().Get("Default.aspx").Set("ebFamily", "Cp15Good").Click("OnCompileFamily");
            Assert.Equal(new[] { "Compiled Cp15Good. Compiler messages: none" }, c.MessageBoxes);

            c = TableWizardTests.NewTable(site, "Cp15Bad", "Cog");
            // Adds a metadata column whose CommonID is the C# keyword class. The synchronize that
            // follows is expected to report that the generated code did not compile.
            site.Query("INSERT INTO \"Column\" (TableKey, CommonID, Name, SqlType) SELECT TableKey, 'class', 'CLASS', 'Integer' FROM \"Table\" WHERE CommonID = 'Cog'");
            c.Click("OnSynchronizeClick");
            Assert.Contains("did not compile", c.Errors.Single());
            c = site.Client().Get("Default.aspx").Set("ebFamily", "Cp15Bad").Click("OnCompileFamily");
            // The message box paragraph is split on <br>. The first piece is the heading, and
            // every following piece must be one compiler error line.
            var lines = c.Nodes("//*[contains(@class,'wrMessageBox')]/p")[0].InnerHtml.Split(new[] { "<br>" }, System.StringSplitOptions.RemoveEmptyEntries);
            Assert.True(lines.Length >= 2);
            Assert.All(lines.Skip(1), l => Assert.Contains("error CS", l));
        }

        [Fact]
        public void SchemaManagerButtonsOpenTheSchemaManager()
        {
            var c = TableWizardTests.Intro(site).Click("OnSchemaManagerClick");
            Assert.EndsWith("MetaDataApplet.aspx", c.Url.AbsolutePath);

            // Goes through the title, data type and search steps of a normal column to reach a
            // page that carries a Schema Manager button.
            c = ColumnWizardTests.Title(site, "Sm16Shop", "Desk", "Normal").Set("ebName", "Width").Click("OnNextTitleClicked")
                .Click("OnNextDataTypeClick").Click("OnNextSearchClick").Click("OnSchemaManagerClick");
            Assert.EndsWith("MetaDataApplet.aspx", c.Url.AbsolutePath);
            Assert.Contains("Sm16Shop", c.Text);
        }
    }
}
