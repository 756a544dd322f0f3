/*
 * Tests deleting columns from the table content page, synchronizing a table into a physical SQLite
 * table plus generated code, and the database errors page. Many steps write metadata rows straight
 * into the site's database to set up state. They then check both the pages and the database
 * afterwards.
 */
using System.IO;
using Xunit;

namespace Welririx.Tests
{
    /// <summary>Jobs 6, 7 and 8: delete a column, synchronize a table, show the database's errors.</summary>
    [Collection("Site")]
    public class SynchronizeTests
    {
        readonly SiteFixture site;
        public SynchronizeTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// Tables are looked up by CommonID, the name as typed in the wizard.
        /// </summary>
        object TableKey(string name) => site.Scalar("SELECT TableKey FROM \"Table\" WHERE CommonID = @p0", name);

        /// <summary>
        /// Inserts a metadata row for a VarChar(20) column without going through the wizard. Name
        /// is stored upper-cased and required becomes 1 or 0.
        /// </summary>
        void AddColumn(string table, string name, bool required) =>
            site.Query("INSERT INTO \"Column\" (TableKey, CommonID, Name, SqlType, IsRequired, DataSize) VALUES (@p0, @p1, @p2, 'VarChar', @p3, 20)", TableKey(table), name, name.ToUpper(), required ? 1 : 0);

        /// <summary>
        /// Matches on Name, not CommonID, so callers pass the upper-cased form, such as NOTE.
        /// </summary>
        object ColumnKey(string table, string name) =>
            site.Scalar("SELECT ColumnKey FROM \"Column\" WHERE TableKey = @p0 AND Name = @p1", TableKey(table), name);

        string[] Names(FormClient c) => c.Texts("//table[@id='gColumns']//td[@data-field='Name']");

        [Fact]
        public void DeletedColumnLeavesTheGridOnce()
        {
            TableWizardTests.NewTable(site, "Sy6Shop", "Basket").Click("OnFinishContentApplet");
            AddColumn("Basket", "Note", false);
            AddColumn("Basket", "Size", false);
            // The content page is reopened from the start page so the grid includes the columns
            // inserted above.
            var c = site.Client().Get("Default.aspx").Click("gTables|select|" + TableKey("Basket")).Click("OnTableContent");
            c.Click("gColumns|delete|" + ColumnKey("Basket", "NOTE"));
            // After the delete, NOTE is gone and the two remaining columns are each listed once.
            Assert.Equal(new[] { "BASKETKEY", "SIZE" }, Names(c));
            Assert.Null(ColumnKey("Basket", "NOTE"));
        }

        [Fact]
        public void RequiredColumnIsNotDeleted()
        {
            var c = TableWizardTests.NewTable(site, "Sy6Keep", "Crate");
            // The key column is required, which the grid shows in red, so the delete is refused
            // and the row stays.
            c.Click("gColumns|delete|" + ColumnKey("Crate", "CRATEKEY"));
            Assert.EndsWith("Only columns that are not red can be deleted.", Assert.Single(c.MessageBoxes));
            Assert.Equal(new[] { "CRATEKEY" }, Names(c));
            Assert.NotNull(ColumnKey("Crate", "CRATEKEY"));
        }

        [Fact]
        public void SynchronizeCreatesThePhysicalTableAndItsCode()
        {
            var c = TableWizardTests.NewTable(site, "Sy7Shop", "Parcel").Click("OnSynchronizeClick");
            Assert.Contains("Your business object has been successfully deployed and generated.", c.MessageBoxes);
            Assert.Empty(c.Errors);
            // After a synchronize, TableStatus is expected to read 3. The affected-families test
            // expects 0 before one.
            Assert.Equal(3L, site.Scalar("SELECT TableStatus FROM \"Table\" WHERE CommonID = 'Parcel'"));
            // The physical table is named family_TABLENAME, and its first column is the key
            // column.
            Assert.Equal("PARCELKEY", site.Scalar("SELECT name FROM pragma_table_info('Sy7Shop_PARCEL')"));
            // LogInfo keeps the executed CREATE statement with the success marker.
            Assert.Contains("PARCELKEY", site.Scalar("SELECT SQLStatement FROM LogInfo WHERE SQLStatement LIKE '%Sy7Shop_PARCEL%' AND ReportedError = 'General Success'") as string);
            Assert.True(File.Exists(Path.Combine(site.GeneratedPath, "Sy7Shop", "Parcel.cs")));
            Assert.True(File.Exists(Path.Combine(site.GeneratedPath, "Sy7Shop.dll")));
        }

        [Fact]
        public void AffectedFamiliesAreConfirmedBeforeSynchronizing()
        {
            TableWizardTests.NewTable(site, "Sy7Home", "Owner").Click("OnFinishContentApplet");
            var c = site.Client().Get("Default.aspx").Click("gTables|select|" + TableKey("Owner")).Click("OnCreateLinkedTable");
            // Creates Pet as a table linked to Owner in a new family, Sy7Away. The new-family
            // prompt is confirmed and cardinality One is chosen.
            TableWizardTests.Next(c, "Sy7Away", "Pet").Click("OnSaveProdFamClick").Set("rbaCardinality", "One").Click("OnNextCardClicked").Click("OnFinishContentApplet");

            c.Click("gTables|select|" + TableKey("Owner")).Click("OnTableContent").Click("OnSynchronizeClick");
            // Synchronizing Owner first asks for confirmation and names the other affected family,
            // Sy7Away.
            Assert.Contains("Sy7Away", Assert.Single(c.MessageBoxes));
            c.Answer("Cancel");
            Assert.Contains("Synchronization Canceled", c.Errors);
            // Cancel leaves Owner unsynchronized.
            Assert.Equal(0L, site.Scalar("SELECT TableStatus FROM \"Table\" WHERE CommonID = 'Owner'"));

            c.Click("OnSynchronizeClick").Answer("Continue");
            Assert.Contains("Your business object has been successfully deployed and generated.", c.MessageBoxes);
            Assert.Equal(3L, site.Scalar("SELECT TableStatus FROM \"Table\" WHERE CommonID = 'Owner'"));
            // Continuing also generates the linked family's code.
            Assert.True(File.Exists(Path.Combine(site.GeneratedPath, "Sy7Away", "Pet.cs")));

            // the child's referenced family is regenerated with it
            c.Click("OnFinishContentApplet").Click("gTables|select|" + TableKey("Pet")).Click("OnTableContent").Click("OnSynchronizeClick");
            Assert.Contains("Your business object has been successfully deployed and generated.", c.MessageBoxes);
            Assert.Empty(c.Errors);
        }

        [Fact]
        public void FailedStatementsOpenTheDatabaseErrors()
        {
            var c = TableWizardTests.NewTable(site, "Sy8Shop", "Shelf").Click("OnSynchronizeClick");
            // A row in the physical table makes SQLite refuse to add a NOT NULL column with no
            // default, which the required Label column needs.
            site.Query("INSERT INTO Sy8Shop_SHELF (SHELFKEY) VALUES (1)");
            AddColumn("Shelf", "Label", true);
            c.Click("OnSynchronizeClick");
            Assert.EndsWith("WizardDatabaseErrors.aspx", c.Url.AbsolutePath);
            Assert.Contains("Error while creating data table", c.Errors);
            Assert.Equal(new[] { "Cannot add a NOT NULL column with default value NULL" }, c.Texts("//table[@id='gDatabaseErrors']//td[@data-field='ReportedError']"));
            // The failing statement is listed along with SQLite's error text.
            Assert.Contains("ADD COLUMN \"LABEL\"", c.Texts("//table[@id='gDatabaseErrors']//td[@data-field='SQLStatement']")[0]);
            c.Click("OnSchemaManagerClick");
            Assert.EndsWith("MetaDataApplet.aspx", c.Url.AbsolutePath);
        }
    }
}
