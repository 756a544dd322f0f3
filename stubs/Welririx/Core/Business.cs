// Stand-in for the platform: what every business component can do, and moniker parsing.
namespace Welririx.Core.Business
{
	/// <summary>
	/// A business component created by moniker and kept in an applet's component list.
	/// </summary>
	public interface IComponent
	{
		object PrimaryKey { get; set; }
		Result LoadByKey();
		Result Clear();
		Result BeginTransaction();
		Result CommitTransaction();
		Result RollBackTransaction();
	}

	/// <summary>
	/// Reads the parts of a component moniker "Owner.Family.Name"; the family may hold dots.
	/// </summary>
	public static class Moniker
	{
		public static string GetAgencyName(string moniker)
		{
			return moniker.Substring(0, moniker.IndexOf('.'));
		}

		public static string GetFamilyName(string moniker)
		{
			int first = moniker.IndexOf('.');
			return moniker.Substring(first + 1, moniker.LastIndexOf('.') - first - 1);
		}

		public static string GetCompName(string moniker)
		{
			return moniker.Substring(moniker.LastIndexOf('.') + 1);
		}
	}
}
