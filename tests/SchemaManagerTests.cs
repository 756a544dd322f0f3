/*
 * Checks the start page: it lists the MetaData family with its vendor owner and offers the
 * business object action. Following that action opens the table wizard intro with its three input
 * fields.
 */
using System.Linq;
using Xunit;

namespace Welririx.Tests
{
    [Collection("Site")]
    public class SchemaManagerTests
    {
        readonly SiteFixture site;
        public SchemaManagerTests(SiteFixture site) { this.site = site; }

        [Fact]
        public void StartPageListsTheVendorFamilyAndOpensTheTableWizard()
        {
            using (var c = site.Client().Get("Default.aspx"))
            {
                // The database is queried directly, so the assertion holds apart from what the
                // page renders.
                Assert.Equal("Welririx", site.Scalar("SELECT Owner FROM ProductFamily WHERE Name = @p0", "MetaData"));
                Assert.Contains("MetaData", c.Text);
                Assert.Contains("Welririx", c.Text);
                Assert.Contains("OnCreateBusinessObject", c.Rules);

                c.Click("OnCreateBusinessObject");
                Assert.EndsWith("MetaData/MetaDataWizards/TableWizardIntro.aspx", c.Url.AbsolutePath);
                Assert.Empty(c.Errors);
                // These are the fields that TableWizardTests.Next fills in later.
                foreach (var name in new[] { "ebProductFamily", "ebName", "DescriptionBox" })
                    Assert.NotNull(c.Field(name));
            }
        }
    }
}
