/*
 * Drives the column wizard through a web client against the shared site to add two kinds of
 * column: a code definition link and an enumeration link. Each test checks the page reached, the
 * messages shown and the metadata rows that resulted. Tables and families come from the
 * TableWizardTests and ColumnWizardTests helpers. Each test uses its own family and table names,
 * so tests do not see each other's rows in the shared database.
 */
using Xunit;

namespace Welririx.Tests
{
    /// <summary>Jobs 10 and 11: a code definition link column, an enumeration column.</summary>
    [Collection("Site")]
    public class LinkColumnTests
    {
        readonly SiteFixture site;
        public LinkColumnTests(SiteFixture site) { this.site = site; }

        object Scalar(string sql, params object[] args) => site.Scalar(sql, args);

        [Fact]
        public void CodeLinkColumnReferencesThePickedCodeTable()
        {
            // The code definition table is built with the table wizard before the column is added,
            // so the search grid has it to offer.
            var c = TableWizardTests.Intro(site).Click("OnCreateCodeDefinitionClick");
            // Lc10Shop does not exist yet, so the new-family prompt has to be confirmed with
            // OnSaveProdFamClick before the code access step.
            TableWizardTests.Next(c, "Lc10Shop", "Color").Click("OnSaveProdFamClick").Click("OnNextCodeAccessClicked");
            c = ColumnWizardTests.Title(site, "Lc10Shop", "Shirt", "CodeDefinitionLink").Set("ebName", "Tint").Click("OnNextTitleClicked");
            Assert.EndsWith("Search.aspx", c.Url.AbsolutePath);
            // The search grid offers the code table Color but not Shirt, the table that is
            // receiving the new column.
            Assert.Contains("Color", c.Texts("//table[@id='uccSearch_content_gCodeTable']//td[@data-field='CommonID']"));
            Assert.DoesNotContain("Shirt", c.Texts("//table[@id='uccSearch_content_gCodeTable']//td[@data-field='CommonID']"));

            // The grid row is picked by the TableKey of Color read from the database. The click
            // argument joins the grid id, the command and the row key with bars.
            c.Click("gCodeTable|select|" + Scalar("SELECT TableKey FROM \"Table\" WHERE CommonID = 'Color'"));
            Assert.Equal("Color", c.Value("ebName"));
            c.Click("OnFinishCodeSearchClick");
            Assert.EndsWith("ColumnWizardSummary.aspx", c.Url.AbsolutePath);
            Assert.Contains("Code Definition Link added to table Shirt", c.Text);
            // Follows Column to ColumnConstraintLink to Constraint to the referenced Table,
            // confirming that the new Tint column's constraint points at Color.
            Assert.Equal("Color", Scalar("SELECT r.CommonID FROM \"Column\" c JOIN ColumnConstraintLink l USING (ColumnKey) JOIN \"Constraint\" k USING (ConstraintKey) JOIN \"Table\" r ON r.TableKey = k.ReferencedTableKey WHERE c.CommonID = 'Tint'"));
            c.Click("OnCloseColumnWizClick");
            // Column names appear upper-cased in the list, so Tint is expected as TINT.
            Assert.Contains("TINT", ColumnWizardTests.Names(c));
        }

        [Fact]
        public void CodeSearchGoesBackAddsACodeTableAndRefusesFinishWithoutARow()
        {
            var c = ColumnWizardTests.Title(site, "Lc10Back", "Hat", "CodeDefinitionLink").Set("ebName", "Brim").Click("OnNextTitleClicked");
            // Finishing with no grid row selected is refused with one message box, and the page
            // stays on Search.aspx.
            c.Click("OnFinishCodeSearchClick");
            Assert.EndsWith("Search.aspx", c.Url.AbsolutePath);
            Assert.Equal(new[] { "Select a code definition table from the grid." }, c.MessageBoxes);

            c.Click("OnPreviousCodeSearchClick");
            Assert.EndsWith("ColumnTitleInfo.aspx", c.Url.AbsolutePath);
            Assert.Empty(c.Errors);

            // OnAddCodeDefinition opens the table wizard from inside the column wizard. Finishing
            // that wizard returns to the code search, where the new Fabric table is listed.
            c.Click("OnNextTitleClicked").Click("OnAddCodeDefinition");
            TableWizardTests.Next(c, "Lc10Back", "Fabric").Click("OnNextCodeAccessClicked").Click("OnFinishContentApplet");
            Assert.EndsWith("Search.aspx", c.Url.AbsolutePath);
            Assert.Contains("Fabric", c.Texts("//td[@data-field='CommonID']"));
        }

        [Fact]
        public void EnumerationColumnsLinkYesNoOrThePickedGrouping()
        {
            // With ckBooleanDefault set, Next skips the enumeration tree and links the Yes No
            // grouping directly.
            var c = ColumnWizardTests.Title(site, "Le11Shop", "Lamp", "Enumeration").Set("ebName", "Lit").Set("ckBooleanDefault", true).Click("OnNextTitleClicked");
            Assert.EndsWith("ColumnWizardSummary.aspx", c.Url.AbsolutePath);
            Assert.Contains("Enumeration Collection link added to table Lamp", c.Text);
            Assert.Equal("Yes No", Scalar("SELECT g.Name FROM \"Column\" c JOIN EnumerationGrouping g USING (EnumerationGroupingKey) WHERE c.CommonID = 'Lit'"));

            // The second column leaves the checkbox clear, so after the title step the wizard
            // stops at the tree page to ask for a grouping.
            c.Click("OnCloseColumnWizClick").Click("OnAddColumnClick").Set("ddbTypes", "Enumeration").Click("OnNextTypeClicked").Set("ebName", "Glow").Click("OnNextTitleClicked");
            Assert.EndsWith("ColumnEnumType.aspx", c.Url.AbsolutePath);
            // The tree node EnumerationGrouping_2 is expected to be the grouping named Priority.
            c.Click("EnumerationManagerTree|select|EnumerationGrouping_2").Click("OnFinishEnumClick");
            Assert.Contains("Enumeration Collection link added to table Lamp", c.Text);
            Assert.Equal("Priority", Scalar("SELECT g.Name FROM \"Column\" c JOIN EnumerationGrouping g USING (EnumerationGroupingKey) WHERE c.CommonID = 'Glow'"));
        }

        [Theory]
        [InlineData("EnumerationGroupingsRoot", "You selected the enumeration root.  Select an enumeration collection from the tree.")]
        [InlineData("EnumerationValue_3", "You selected an individual enumeration value.  Select an enumeration collection.")]
        public void EnumerationTreeRefusesTheRootAndValues(string node, string message)
        {
            // The table name gets the node id's length appended, so each row uses its own table:
            // Bulb24 for the root and Bulb18 for the value.
            var c = ColumnWizardTests.Title(site, "Le11Bad", "Bulb" + node.Length, "Enumeration").Set("ebName", "Shade").Click("OnNextTitleClicked");
            c.Click("EnumerationManagerTree|select|" + node).Click("OnFinishEnumClick");
            Assert.EndsWith("ColumnEnumType.aspx", c.Url.AbsolutePath);
            // The expected text has its double space reduced to one before comparing, so "root.
            // Select" is matched as "root. Select".
            Assert.Equal(message.Replace("  ", " "), Assert.Single(c.MessageBoxes));
            // A refused pick must not save the Shade column.
            Assert.Null(Scalar("SELECT ColumnKey FROM \"Column\" WHERE CommonID = 'Shade'"));
        }
    }
}
