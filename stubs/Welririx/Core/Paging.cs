// Stand-in for the platform: paged query results.
using System;
using System.Data;

namespace Welririx.Core.Data.Paging
{
	/// <summary>
	/// A query's result: a DataSet whose first table holds the rows.
	/// </summary>
	[Serializable]
	public class DataSetPager : DataSet
	{
	}

	public class PagerEventArgs : EventArgs
	{
	}
}
