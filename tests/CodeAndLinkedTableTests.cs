/*
 * Drives the code-table and linked-table flows of the table wizard through FormClient against the
 * shared site, then checks both the page reached and the metadata rows the server wrote. TableKey
 * looks a table up by CommonID. Linked selects the parent's row on Default.aspx and starts the
 * linked-table flow with the child's family and name. Constraints lists the child's constraints as
 * "Type>referenced CommonID" in type order. Each test works in product families of its own, so one
 * test's rows are not matched by another's queries.
 */
using System.Linq;
using Xunit;

namespace Welririx.Tests
{
    /// <summary>Jobs 3 and 4: a code definition table, a table linked to a parent table.</summary>
    [Collection("Site")]
    public class CodeAndLinkedTableTests
    {
        /// <summary>
        /// xUnit injects this; every class in the "Site" collection gets the same fixture instance,
        /// and tests in one collection do not run in parallel.
        /// </summary>
        readonly SiteFixture site;
        public CodeAndLinkedTableTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// Returns whatever Scalar gives; the clash test below expects null when no table has that
        /// CommonID.
        /// </summary>
        object TableKey(string name) => site.Scalar("SELECT TableKey FROM \"Table\" WHERE CommonID = @p0", name);

        /// <summary>Starts "create a table linked to this one" on the parent and names the child.</summary>
        FormClient Linked(string parent, string family, string child) =>
            TableWizardTests.Next(site.Client().Get("Default.aspx").Click("gTables|select|" + TableKey(parent)).Click("OnCreateLinkedTable"), family, child);

        /// <summary>Constraint types of the child, with the table each references.</summary>
        string[] Constraints(string child) => site.Query(
            "SELECT k.Type || '>' || r.CommonID FROM \"Constraint\" k JOIN \"Table\" r ON r.TableKey = k.ReferencedTableKey WHERE k.TableKey = @p0 ORDER BY k.Type", TableKey(child))
            .Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]).ToArray();

        [Fact]
        public void CodeDefinitionTableIsDeployedWithItsColumnsAndAccessItem()
        {
            // The code definition flow runs intro, family and name, save the family, grant access
            // with cbAccess, then the content page of the new table.
            var c = TableWizardTests.Intro(site).Click("OnCreateCodeDefinitionClick");
            Assert.EndsWith("TableCodeWizardIntro.aspx", c.Url.AbsolutePath);
            TableWizardTests.Next(c, "Cd3Policy", "PolicyStatus").Click("OnSaveProdFamClick");
            Assert.EndsWith("CodeTableAccess.aspx", c.Url.AbsolutePath);
            c.Set("cbAccess", true).Click("OnNextCodeAccessClicked");

            Assert.EndsWith("TableContent.aspx", c.Url.AbsolutePath);
            Assert.Equal(new[] { "CODE", "DESCRIPTION", "EFFECTIVEDATE", "EXPIREDATE", "POLICYSTATUSKEY" }, TableWizardTests.RedNames(c));
            Assert.Equal("C", site.Scalar("SELECT Type FROM \"Table\" WHERE CommonID = 'PolicyStatus'"));
            // These are (ShowSearchOrder, UseSearchOrder) pairs for the four non-key columns,
            // flattened in show order. 1,1 and 2,2 mean the first two columns are both shown and
            // searched; 3,0 and 4,0 mean the last two are only shown. SQLite returns integers as
            // long, hence the L suffixes.
            Assert.Equal(new object[] { 1L, 1L, 2L, 2L, 3L, 0L, 4L, 0L }, site.Query(
                "SELECT ShowSearchOrder, UseSearchOrder FROM \"Column\" WHERE TableKey = @p0 AND Name <> 'POLICYSTATUSKEY' ORDER BY ShowSearchOrder", TableKey("PolicyStatus"))
                .Rows.Cast<System.Data.DataRow>().SelectMany(r => r.ItemArray).ToArray());
            Assert.Equal("PolicyStatus", site.Scalar("SELECT CommonID FROM CodeDefinitionAccessItem WHERE Agency = 'Acme' AND ProductFamily = 'Cd3Policy'"));
            // The physical table is named family, underscore, upper-cased table name, and carries
            // exactly five columns.
            Assert.Equal(5L, site.Scalar("SELECT COUNT(*) FROM pragma_table_info('Cd3Policy_POLICYSTATUS')"));
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(site.GeneratedPath, "Cd3Policy.dll")));
        }

        [Fact]
        public void LinkedTableGetsAForeignKeyToTheParentPickedWithTheSelector()
        {
            // Both tables are finished first, so Buyer exists as a row the selector can pick.
            TableWizardTests.NewTable(site, "Ln4Shop", "Cart").Click("OnFinishContentApplet");
            TableWizardTests.NewTable(site, "Ln4Shop", "Buyer").Click("OnFinishContentApplet");
            var c = Linked("Cart", "Ln4Shop", "CartLine");
            Assert.EndsWith("CardinalityTablePrompt.aspx", c.Url.AbsolutePath);
            Assert.Equal("Cart", c.Value("ebName"));
            Assert.Contains("One Cart has many CartLine", c.Text);

            c.Click("OnLinkedTablePopup").Click("gTables|select|" + TableKey("Buyer")).Click("OnSelectTableClick");
            Assert.EndsWith("CardinalityTablePrompt.aspx", c.Url.AbsolutePath);
            // Picking Buyer replaces the prefilled parent, and the name comes back upper-cased.
            Assert.Equal("BUYER", c.Value("ebName"));
            c.Set("rbaCardinality", "Many").Click("OnNextCardClicked");

            Assert.EndsWith("TableContent.aspx", c.Url.AbsolutePath);
            Assert.Equal(new[] { "BUYERKEY", "CARTLINEKEY" }, c.Texts("//table[@id='gColumns']//td[@data-field='Name']"));
            Assert.Equal(new[] { "F>Buyer" }, Constraints("CartLine"));
            // The Many choice is stored as CardinalityChild 1 on the child's constraint.
            Assert.Equal(1L, site.Scalar("SELECT CardinalityChild FROM \"Constraint\" WHERE TableKey = @p0", TableKey("CartLine")));
        }

        [Fact]
        public void OneMakesAUniqueKeyAndAKeyClashIsRefused()
        {
            TableWizardTests.NewTable(site, "Ln4Card", "Person").Click("OnFinishContentApplet");
            Linked("Person", "Ln4Card", "Passport").Change("rbaCardinality", "One").Click("OnNextCardClicked");
            // One adds a unique constraint beside the foreign key, both referencing Person, and
            // PERSONKEY is linked to each of them.
            Assert.Equal(new[] { "F>Person", "U>Person" }, Constraints("Passport"));
            Assert.Equal(2L, site.Scalar("SELECT COUNT(*) FROM ColumnConstraintLink l JOIN \"Column\" c USING (ColumnKey) WHERE c.Name = 'PERSONKEY' AND c.TableKey = @p0", TableKey("Passport")));

            // This writes a VISAKEY column straight into Person's metadata. That is the name a
            // child called Visa would give its own key, by the pattern of CARTLINEKEY above, so
            // starting that child must be refused.
            site.Query("INSERT INTO \"Column\" (TableKey, CommonID, Name, SqlType) VALUES (@p0, 'VisaKey', 'VISAKEY', 'Integer')", TableKey("Person"));
            var c = Linked("Person", "Ln4Card", "Visa");
            Assert.EndsWith("TableWizardIntro.aspx", c.Url.AbsolutePath);
            Assert.Contains("conflict", Assert.Single(c.MessageBoxes));
            Assert.Null(TableKey("Visa"));
        }
    }
}
