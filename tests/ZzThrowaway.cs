using System.Linq;
using Xunit;
namespace Welririx.Tests {
[Collection("Site")]
public class ZzThrowaway {
  readonly SiteFixture site; public ZzThrowaway(SiteFixture s) { site = s; }
  [Fact] public void Client() {
    using (var c = site.Client().Get("Default.aspx")) {
      Assert.EndsWith("/MetaData/Test.aspx", c.Url.AbsolutePath);
      Assert.Equal("Test Welririx.MetaData.MetaDataApplet", c.Title);
      Assert.Contains(site.DbPath, c.Text);
      Assert.Equal(new[]{"Sure?"}, c.MessageBoxes);
      Assert.Equal(new[]{"OnNextClicked","Go"}, c.Rules);
      c.Set("ebName", "a b&c").Set("cb1", false).Set("cb2", true).Set("rb", "Many").Set("dd2", "Y").Set("ta", "t<1>");
      c.Click("OnNextClicked");
      var d = c.Texts("//pre[@id='dump']")[0];
      System.Console.WriteLine(d);
      foreach (var x in "hid=vs&1|ebName=a b&c|ebNoType=|cb2=yes|rb=Many|dd=b|dd2=y|ta=t<1>|__rule=OnNextClicked|went= method=POST".Split('|')) Assert.Contains(x, d);
      Assert.DoesNotContain("inp=", d); Assert.DoesNotContain("dis=", d); Assert.DoesNotContain("cb1", d);
      c.Change("dd", "C"); d = c.Texts("//pre[@id='dump']")[0];
      Assert.Contains("ebName=abc ebNoType= cb1=on rb=One dd=C dd2=x ta=hello __rule=OnSelectColumnType", d);
      c.Answer("Continue"); Assert.Contains("__msgbox=Continue", c.Texts("//pre")[0]);
      c.Click("Go"); Assert.Contains("went=1 method=GET", c.Texts("//pre")[0]);
      Assert.EndsWith("Test.aspx", c.Url.AbsolutePath); Assert.Equal("?went=1", c.Url.Query);
      Assert.Equal("MetaDataApplet", c.Title.Split('.').Last());
    }
  }
}}
