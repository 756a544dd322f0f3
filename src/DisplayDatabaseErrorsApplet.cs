/*
 * Shows database errors in a modal window. InitView stores the pager of error rows in applet state
 * and opens the errors page. InitialLoad reads that pager back and fills the gDatabaseErrors grid
 * from its first table, and CleanUpStateSettings removes the stored value. InitView must run
 * before InitialLoad, because the grid is filled only from the state saved there.
 */
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Search;
using Welririx.Core.AccessControl;
using Welririx.Core.Session;

namespace Welririx.MetaData.MetaDataWizards
{
	/// <summary>
	/// Displays the database errors reported while synchronizing a table.
	/// </summary>
	public class DisplayDatabaseErrorsApplet : VisualApplet
	{

		#region Constructor
		public DisplayDatabaseErrorsApplet()
		{
		}
		#endregion


		#region State record names
		/// <summary>
		/// State key used by InitView, InitialLoad and CleanUpStateSettings; all three must use
		/// this same name to reach the stored pager.
		/// </summary>
		private const string ErrorDataSet = "ErrorDataSet";
		#endregion


		#region Public InitView Methods
		/// <summary>
		/// InitView
		/// </summary>
		public Result InitView(DataSetPager errorResults)
		{
			Result result = Result.Success;
			this.SaveStateValue(ErrorDataSet, errorResults);
			result = this.OpenModalWindow(this.PagePath + "/WizardDatabaseErrors.aspx", 600, 536, "Database Errors");
			return result;
		}
		#endregion



		#region Private or Protected Methods
		/// <summary>
		/// InitialLoad
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			DataSetPager errors = this.GetStateValue(ErrorDataSet) as DataSetPager;
			Grid g = (Grid) this.FindControl("gDatabaseErrors");

			g.State.AddData(errors.Tables[0]);

			return result;
		}


		/// <summary>
		/// CleanUpStateSettings
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings (); // required!
			
			this.ClearStateValue(ErrorDataSet);
		}
		#endregion


		/// <summary>
		/// Opens the schema manager as a child applet, passing false as its single argument.
		/// </summary>
		public Result OnSchemaManagerClick()
		{
            
			//Call the Schema Manager Applet
			return this.CallChildApplet("Welririx.MetaData.MetaDataApplet", null, new object[]{false});
		}

	}
}
