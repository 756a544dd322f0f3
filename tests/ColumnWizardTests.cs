/*
 * Exercises the column wizard for normal columns and the column edit page, checking page paths,
 * grid contents, validation and message boxes, and the stored Column metadata. Title creates a
 * fresh table and walks to the wizard's title page with the chosen column type. The other test
 * classes reuse Title and Names. Each case names its own table, so the shared site never gets the
 * same table twice.
 */
using System.Linq;
using Xunit;

namespace Welririx.Tests
{
    /// <summary>Jobs 9 and 13: add a normal column, edit a column.</summary>
    [Collection("Site")]
    public class ColumnWizardTests
    {
        readonly SiteFixture site;
        public ColumnWizardTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// Returns the Name cells of the gColumns grid in page order; the expected arrays rely on
        /// the grid's own ordering.
        /// </summary>
        internal static string[] Names(FormClient c) => c.Texts("//table[@id='gColumns']//td[@data-field='Name']");

        /// <summary>The column wizard from a new table's content page, at its title page.</summary>
        internal static FormClient Title(SiteFixture site, string family, string table, string type) =>
            TableWizardTests.NewTable(site, family, table).Click("OnAddColumnClick").Set("ddbTypes", type).Click("OnNextTypeClicked");

        /// <summary>
        /// Returns the first metadata row with that CommonID; Rows[0] throws when the column was
        /// never saved.
        /// </summary>
        System.Data.DataRow Column(string name) => site.Query("SELECT * FROM \"Column\" WHERE CommonID = @p0", name).Rows[0];

        [Fact]
        public void NormalColumnsAreAddedByFinishOrThroughTheSearchCriteria()
        {
            var c = Title(site, "Cw9Shop", "Sale", "Normal").Set("ebName", "Amount").Set("DescriptionBox", "Total").Click("OnNextTitleClicked");
            Assert.EndsWith("ColumnDataType.aspx", c.Url.AbsolutePath);
            // Change posts the select's data-rule, so the page is rebuilt with Decimal's defaults,
            // including a precision of 38.
            c.Change("ddbDataType", "Decimal");
            Assert.Contains("A datatype of Decimal", c.Text);
            Assert.Equal("38", c.Value("DataPrecisionEditBox"));
            c.Set("DataScaleEditBox", "2").Click("OnFinishDataTypeClicked");
            Assert.EndsWith("TableContent.aspx", c.Url.AbsolutePath);
            Assert.Equal(new[] { "AMOUNT", "SALEKEY" }, Names(c));
            Assert.Equal(new object[] { "Decimal", 38L, 2L, "Total" }, new[] { "SqlType", "DataPrecision", "DataScale", "Description" }.Select(f => Column("Amount")[f]).ToArray());

            // Neither ddbTypes nor ddbDataType is set on this pass, so the post sends each
            // select's selected option, or its first; the stored row shows the result is VarChar.
            // Choosing Next instead of Finish leads through the search criteria and summary pages.
            c.Click("OnAddColumnClick").Click("OnNextTypeClicked").Set("ebName", "Note").Click("OnNextTitleClicked")
                .Set("DataSizeEditBox", "40").Click("OnNextDataTypeClick");
            Assert.EndsWith("ColumnSearchCriteria.aspx", c.Url.AbsolutePath);
            c.Set("GridSearchOrderEditBox", "3").Click("OnNextSearchClick");
            Assert.EndsWith("ColumnWizardSummary.aspx", c.Url.AbsolutePath);
            Assert.Contains("Column added to table Sale", c.Text);
            Assert.Equal(new object[] { "VarChar", 40L, 3L }, new[] { "SqlType", "DataSize", "ShowSearchOrder" }.Select(f => Column("Note")[f]).ToArray());
            c.Click("OnCloseColumnWizClick");
            Assert.Equal(new[] { "AMOUNT", "NOTE", "SALEKEY" }, Names(c));
        }

        /// <summary>
        /// Table names come from the length of the refused name, Lot9 for "Two Words" and Lot6 for
        /// "Select", so the two cases make different tables.
        /// </summary>
        [Theory]
        [InlineData("Two Words", "No spaces allowed.")]
        [InlineData("Select", "No database reserved words allowed.")]
        public void TitleRefusesNames(string name, string message)
        {
            var c = Title(site, "Cw9Bad", "Lot" + name.Length, "Normal").Set("ebName", name).Click("OnNextTitleClicked");
            Assert.EndsWith("ColumnTitleInfo.aspx", c.Url.AbsolutePath);
            // The title page stays, with exactly one validation message.
            Assert.Equal(new[] { message }, c.Validations);
        }

        [Fact]
        public void EditSavesTheColumnAndRequiredColumnsAreRefused()
        {
            var c = Title(site, "Cw13Shop", "Tally", "Normal").Set("ebName", "Count").Click("OnNextTitleClicked")
                .Change("ddbDataType", "Integer").Click("OnFinishDataTypeClicked");
            var key = Column("Count")["ColumnKey"];
            // Grid row actions post rules of the form grid|action|key.
            c.Click("gColumns|edit|" + key);
            Assert.EndsWith("ColumnEdit.aspx", c.Url.AbsolutePath);
            Assert.Equal("Count", c.Value("ebName"));
            c.Set("DescriptionBox", "On hand").Set("cbRequired", true).Set("CriteriaSearchOrderEditBox", "1").Set("ebDefaultValue", "7").Click("OnSaveEditColClick");
            Assert.EndsWith("TableContent.aspx", c.Url.AbsolutePath);
            Assert.Contains("On hand", c.Texts("//table[@id='gColumns']//td[@data-field='Description']"));
            // The checkbox and the search order come back as integers, and the default value as
            // the text entered.
            Assert.Equal(new object[] { "On hand", 1L, 1L, "7" }, new[] { "Description", "IsRequired", "UseSearchOrder", "DefaultValue" }.Select(f => Column("Count")[f]).ToArray());

            // TALLYKEY is the key column generated for table Tally. Editing it is refused with one
            // message box, and the content page stays.
            c.Click("gColumns|edit|" + site.Scalar("SELECT ColumnKey FROM \"Column\" WHERE Name = 'TALLYKEY'"));
            Assert.EndsWith("TableContent.aspx", c.Url.AbsolutePath);
            Assert.EndsWith("Only columns that are not red can be edited.", Assert.Single(c.MessageBoxes));
        }

        /// <summary>
        /// A default of 0 is dropped, stored as an empty string, for the three numeric types but
        /// kept as "0" for VarChar. Each type gets its own Bin table.
        /// </summary>
        [Theory]
        [InlineData("Integer", "")]
        [InlineData("Long", "")]
        [InlineData("Decimal", "")]
        [InlineData("VarChar", "0")]
        public void ZeroDefaultIsDroppedForNumbers(string type, string stored)
        {
            var name = "Zero" + type;
            var c = Title(site, "Cw13Zero", "Bin" + type, "Normal").Set("ebName", name).Click("OnNextTitleClicked")
                .Change("ddbDataType", type).Click("OnFinishDataTypeClicked");
            c.Click("gColumns|edit|" + Column(name)["ColumnKey"]).Set("ebDefaultValue", "0").Click("OnSaveEditColClick");
            Assert.Equal(stored, Column(name)["DefaultValue"]);
        }
    }
}
