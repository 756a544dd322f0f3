/*
 * Adds foreign key link columns through the column wizard and the table tree, checking where the
 * column lands and the Constraint rows written. Key, TableKey and FamilyKey read the keys used in
 * tree rules, which name nodes as Family_ or Table_ followed by the key. Tree walks from a content
 * page through type, name and cardinality to the tree page.
 */
using Xunit;

namespace Welririx.Tests
{
    /// <summary>Job 12: a foreign key link column, picked in the table tree.</summary>
    [Collection("Site")]
    public class ForeignKeyColumnTests
    {
        readonly SiteFixture site;
        public ForeignKeyColumnTests(SiteFixture site) { this.site = site; }

        object Key(string sql, params object[] args) => site.Scalar(sql, args);
        object TableKey(string name) => Key("SELECT TableKey FROM \"Table\" WHERE CommonID = @p0", name);
        object FamilyKey(string name) => Key("SELECT ProductFamilyKey FROM ProductFamily WHERE Name = @p0", name);

        /// <summary>From the table's content page to the tree page with the cardinality chosen.</summary>
        FormClient Tree(FormClient content, string column, string cardinality) =>
            content.Click("OnAddColumnClick").Set("ddbTypes", "ForeignKeyLink").Click("OnNextTypeClicked").Set("ebName", column).Click("OnNextTitleClicked")
                .Set("rbaCardinality", cardinality).Click("OnNextCardinalityClick");

        [Fact]
        public void OneAndManyLinksAddTheirColumnsOnTheRightTable()
        {
            TableWizardTests.NewTable(site, "Fk12Shop", "Client").Click("OnFinishContentApplet");
            TableWizardTests.NewTable(site, "Fk12Shop", "Line").Click("OnFinishContentApplet");
            // Deal stays open on its content page, while Client and Line are finished first so
            // they can be picked.
            var c = Tree(TableWizardTests.NewTable(site, "Fk12Shop", "Deal"), "Party", "One");
            Assert.EndsWith("ColumnSelectForeignKey.aspx", c.Url.AbsolutePath);
            Assert.Contains("Vendor Product Families", c.Text);
            c.Click("TableTree|expand|Family_" + FamilyKey("Fk12Shop")).Click("TableTree|select|Table_" + TableKey("Client")).Click("OnSelectForeignKeyFinished");
            Assert.Contains("Foreign Key Link added to table Deal", c.Text);
            // A One link puts its constraint and its PARTY column on Deal, the table being edited,
            // pointing at Client.
            Assert.Equal(TableKey("Client"), Key("SELECT k.ReferencedTableKey FROM \"Constraint\" k WHERE k.TableKey = @p0", TableKey("Deal")));
            c.Click("OnCloseColumnWizClick");
            Assert.Contains("PARTY", ColumnWizardTests.Names(c));

            // Deal is synchronized first; the next test shows Many is refused without it.
            c.Click("OnSynchronizeClick");
            Tree(c, "Lines", "Many").Click("TableTree|expand|Family_" + FamilyKey("Fk12Shop")).Click("TableTree|select|Table_" + TableKey("Line")).Click("OnSelectForeignKeyFinished");
            Assert.Contains("Foreign Key Link added to table Line", c.Text);
            // A Many link goes the other way. The constraint sits on the picked table Line, points
            // back at Deal and has CardinalityChild 2, and the LINES column appears in Line's
            // grid.
            Assert.Equal(2L, Key("SELECT CardinalityChild FROM \"Constraint\" WHERE TableKey = @p0 AND ReferencedTableKey = @p1", TableKey("Line"), TableKey("Deal")));
            c.Click("OnOpenCollectionTable");
            Assert.EndsWith("TableContent.aspx", c.Url.AbsolutePath);
            Assert.Equal(new[] { "LINEKEY", "LINES" }, ColumnWizardTests.Names(c));
        }

        [Fact]
        public void ManyIsRefusedOnUnsynchronizedTablesAndAcrossFamilies()
        {
            // Room was never synchronized, so Many stops on the cardinality page with one message
            // box; answering OK returns to the content page.
            var c = Tree(TableWizardTests.NewTable(site, "Fk12Home", "Room"), "Chairs", "Many");
            Assert.EndsWith("CardinalityColumn.aspx", c.Url.AbsolutePath);
            Assert.Equal(new[] { "Synchronize the table before creating a foreign key link." }, c.MessageBoxes);
            c.Answer("OK");
            Assert.EndsWith("TableContent.aspx", c.Url.AbsolutePath);

            // Fk12Home.Attic is a product family of its own, with its own key in the tree, so
            // picking Box from it crosses families.
            TableWizardTests.NewTable(site, "Fk12Home.Attic", "Box").Click("OnFinishContentApplet");
            c.Click("OnSynchronizeClick");
            Tree(c, "Boxes", "Many").Click("TableTree|expand|Family_" + FamilyKey("Fk12Home"));
            c.Click("TableTree|expand|Family_" + FamilyKey("Fk12Home.Attic")).Click("TableTree|select|Table_" + TableKey("Box")).Click("OnSelectForeignKeyFinished");
            Assert.Equal(new[] { "One-To-Many foreign key relationship across product families is not allowed." }, c.MessageBoxes);
            // The refused link leaves no Boxes column behind.
            Assert.Null(Key("SELECT ColumnKey FROM \"Column\" WHERE CommonID = 'Boxes'"));
        }
    }
}
