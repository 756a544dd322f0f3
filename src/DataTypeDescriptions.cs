/*
 * Holds fixed description texts for the main column data types as compile-time constants on a
 * struct with no instance state. Each text wraps the type name in bold tags, so it is meant to be
 * rendered as HTML rather than shown as plain text.
 */
using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.MetaData.MetaDataWizards
{
	/// <summary>
	/// This structure contains the descriptions of each of the main column types
	/// 
	/// </summary>
	public struct DataTypeDescriptions
	{
		/// <summary>
		/// Because these are const, each string is copied into the compiled code of every caller,
		/// so changing a text means rebuilding those callers too.
		/// </summary>
		public const string  VarcharDescription = "A datatype of <b>Varchar</b> is used to represent character and numerical data.  In SqlServer the maximum size for this field is 8,000 characters.  If larger storage is needed the LongVarChar type should be used. ";
		public const string  LongVarCharDescription = "A datatype of <b>LongVarChar</b> is used to represent a large string value stored in a binary format.";
		public const string  LongVarCharSrchDescription  = "A datatype of <b>LongVarCharSrch</b> is used to represent a large string value stored in a binary format.  If this type is chosen an additional column will be created of type VarChar.  This column will hold the first 500 characters of the binary column and can be used for search fields.";
		public const string  IntegerDescription  = "A datatype of <b>Integer</b> is used to represent whole numbers that contain no decimal values or fractions.";
		public const string  ShortDescription = "A datatype of <b>Short</b> is used to represent a small integer value.";
		/// <summary>
		/// The constant is named Float8Description while the text shows the type as Float, so
		/// search by the constant name when changing it.
		/// </summary>
		public const string   Float8Description = "A datatype of <b>Float</b> is used to represent SQL-92 standard floating point type data.";
		public const string   DecimalDescription = "A datatype of <b>Decimal</b> is primarly used to represent numeric values in Oracle databases.";
		public const string   CurrencyDescription = "A datatype of <b>Currency</b> is used to represent monetary or currency values.";
		public const string   TimestampDescription = "A datatype of <b>Timestamp</b> is used to represent a standard date and time.";
		public const string  LongDescription = "A datatype of <b>Long</b> is used to represent whole numbers that contain no decimal values or fractions.";
	}
}
