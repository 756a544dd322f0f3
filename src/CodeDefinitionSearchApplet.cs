/*
 * Drives a search screen for code definition tables. Every search is narrowed to Table.Type "C",
 * and the user picks a row in the gCodeTable grid. Selecting a row copies its CommonID into
 * ebName, and finishing closes the applet with the row's key and the ebName text. Adding a table
 * opens a child wizard, and the search runs again when that wizard closes.
 */
using System;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Diagnostics;
using Welririx.Search;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;


namespace Welririx.MetaData.MetaDataWizards
{
	public class CodeDefinitionSearchApplet : SearchApplet 
	{
		
		public override Result InitView()
		{
			// Loads the ColumnCodeLookup user control found under PagePath.
			return InitView( true, PagePath + "/ColumnCodeLookup.ascx" );
		}

		public override Result PerformSearch() 
		{
			DBOperativeCollection wheres = new DBOperativeCollection();
			wheres.Add( new IDOperativeByCommonID( "MetaData", "Table.Type", "C" ) );
			// Calls the base implementation directly, so the override below does not add the type
			// filter a second time on this path.
			return base.PerformSearch( wheres, false );
		}
		
		protected override Result PerformSearch( DBOperativeCollection wheres, bool substitute )
		{
			// Appends the type filter to the conditions the caller built, so any search reaching
			// this override is limited to type C tables.
			wheres.Add( new IDOperativeByCommonID( "MetaData", "Table.Type", "C" ) );
			return base.PerformSearch (wheres, substitute);
		}
	
		public Result OnPreviousCodeSearchClick()
		{
			return CloseApplet( true, "PREVIOUS" );
		}

		public Result OnFinishCodeSearchClick()
		{
			Result result = Result.Success;

			int key;
			result = GetCodeDefinitionKey( out key);

			if ( result.IsSuccess )
			{
				string name = (string) GetControlValueContaining( "ebName" );

				// When nothing is selected the result is NoDataFound, so the applet stays open
				// after the message box and that result is returned.
				if ( ! result.IsNoDataFound )
				{
					result = CloseApplet( true, "Finish", key, name );
				}
			}

			return result;
		}

		public Result OnAddCodeDefinition()
		{
			Result result = Result.Success;

			result = CallChildApplet( "Welririx.MetaData.MetaDataWizards.AddTableWizard", new EventDelegate( OnCloseAddCodeTable ), true );

			return result;
		}

		/// <summary>
		/// Reruns the search so a table added in the child wizard can appear in the grid; the
		/// values passed back are ignored.
		/// </summary>
		public Result OnCloseAddCodeTable( params object[] vals )
		{
			return PerformSearch();
		}


		public Result OnRowSelected()
		{
			GridState gridState = (GridState) GetControlValueContaining( "gCodeTable" );
			// With no selected rows nothing changes; with several, only the first row's CommonID
			// is copied.
			if ( gridState.SelectedRows.Count > 0 )
			{
				object commonID = gridState.SelectedRows[0].Cells["CommonID"].Value;
				SetControlValueContaining( "ebName", commonID );
			}
			return Result.Success;
		}

		private Result GetCodeDefinitionKey( out int key )
		{
			// The key stays -1 whenever no key is read.
			key = -1;
			Result result = Result.Success;
			
			GridState gridState = GetControlValueContaining( "gCodeTable" ) as GridState;
			
			if ( gridState != null )
			{
				if ( gridState.SelectedKey != null )
				{
					// This unboxing cast requires SelectedKey to hold an int.
					key = (int) gridState.SelectedKey;
				}
				else
				{
					result = Result.NoDataFound;
					OpenMessageBox( "Select a code definition table from the grid." );
				}
			}
			else
			{
				result = new Result( 51005, ResultSeverity.Error, "Unable to find the grid state in the code definition search." );
			}

			return result;
		} 
		
		
	}
}
