// Stand-in for the platform: the required columns of metadata tables.
using System;
using Welririx.Core;
using Welririx.Core.AccessControl;

namespace Welririx.MetaData
{
	public static class MetaDataUtils
	{
		public static Result AddRequiredColumns(ITable table, IAccessUser user)
		{
			throw new NotImplementedException();
		}

		public static bool IsMandatoryColumn(ITable table, string columnName)
		{
			throw new NotImplementedException();
		}
	}
}
