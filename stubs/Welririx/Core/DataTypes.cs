// Stand-in for the platform: column data types and value conversion.
using System;

namespace Welririx.Core.DataTypes
{
	public enum SqlDatabaseType
	{
		None,
		VarChar,
		VarCharSrch,
		LongVarBin,
		LongVarCharSrch,
		Short,
		Integer,
		Long,
		Decimal,
		Float8,
		Currency,
		Timestamp,
		Double,
		Float,
		Real,
		SmallMoney,
		DateTime
	}

	public static class Converter
	{
		public static int CastToInt(object value)
		{
			return value == null ? 0 : Convert.ToInt32(value);
		}
	}
}
