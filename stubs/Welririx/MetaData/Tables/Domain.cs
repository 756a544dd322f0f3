// Stand-in for the platform: the domain of a column.
namespace Welririx.MetaData.Tables
{
	/// <summary>
	/// A column's domain; here it only carries the column's common id.
	/// </summary>
	public class Domain : IDomain
	{
		public Domain(string commonId)
		{
			CommonID = commonId;
		}

		public string CommonID { get; private set; }
	}
}
