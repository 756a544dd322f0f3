using System;
using Welririx.Core;
using Welririx.MetaData;

namespace Welririx.MetaData.MetaDataWizards
{
	/// <summary>
	/// Enumeration columns of the column wizard.
	/// </summary>
	public partial class ColumnWizardApplet
	{
		#region Private Methods

		/// <summary>
		/// Link the column to the enumeration grouping and add it to the table.
		/// </summary>
		/// <param name="groupingKey"></param>
		/// <returns></returns>
		private Result AddEnumerColumn(int groupingKey)
		{
			Result result = Result.Success;

			IColumn col = CompList.GetByID(ColumnCompId) as IColumn;

			if (col != null)
			{
				col.EnumerationGroupingKey = groupingKey;
				result = AddOrUpdateColumn();
			}
			else
			{
				result = new Result(510016L, ResultSeverity.Severe, "Unable to find the column for the enumeration link.");
			}

			return result;
		}

		#endregion
	}
}
