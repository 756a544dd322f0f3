// Stand-in for the platform: an enumeration grouping, a row of EnumerationGrouping.
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;

namespace Welririx.MetaData
{
	/// <summary>
	/// A named group of enumeration values, found by key or by conditions on "EnumerationGrouping.Column".
	/// </summary>
	public class EnumerationGrouping : MetaDataComponent, IEnumerationGrouping
	{
		public EnumerationGrouping(IAccessUser user) : base(user) {}

		public int Key { get; set; }
		public string CommonID { get; private set; }

		/// <summary>
		/// Loads the first grouping that meets the wheres.
		/// </summary>
		public Result Load(DBOperativeCollection wheres)
		{
			ArrayList values = new ArrayList();
			return Read(Row("SELECT * FROM EnumerationGrouping" + OperativeSql.Where(wheres, values) + " ORDER BY EnumerationGroupingKey LIMIT 1", values.ToArray()));
		}

		public Result LoadByKey()
		{
			return Read(Row("SELECT * FROM EnumerationGrouping WHERE EnumerationGroupingKey = @p0", Key));
		}

		private Result Read(DataRow row)
		{
			if (row == null)
				return Result.NoDataFound;
			Key = Int(row, "EnumerationGroupingKey");
			CommonID = Text(row, "CommonID");
			return Result.Success;
		}
	}
}
