/*
 * Runs the table content wizard, which shows a table's columns in a grid and lets the user add,
 * edit and delete columns and then synchronize the table. InitView loads the table and its columns
 * into the component list under the "Table" and "Columns" IDs and saves the table key, and
 * sometimes a modal flag, in state; every later handler reads them back from there. Columns that
 * MetaDataUtils reports as mandatory are drawn red and cannot be edited or deleted. Synchronizing
 * either runs at once or first asks the user to confirm; after confirmation,
 * OnWizardMessageBoxClosed resumes from values saved in state, and CleanUpStateSettings clears
 * them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Business.Rules;
using Welririx.Core.Foundation;
using Welririx.Core.Data.Paging;

using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;


namespace Welririx.MetaData.MetaDataWizards
{
	/// <summary>
	/// Summary description for TableContentApplet.
	/// </summary>
	public class TableContentApplet : ChildVisualApplet
	{
		/// <summary>
		/// The monikers name the component types created through ServerApplication.NewComponent.
		/// </summary>
		private const string TableMoniker         = "Welririx.MetaData.Table";
		private const string ColumnCollectionMoniker = "Welririx.MetaData.ColumnCollection";
		private const string ColumnMoniker       = "Welririx.MetaData.Column";
		/// <summary>
		/// TableCompId and CompCollId key the component list, while TableKey and ModalVal key saved
		/// state values that CleanUpStateSettings clears.
		/// </summary>
		private const string TableCompId             = "Table";
		private const string CompCollId           = "Columns";
		private const string TableKey             = "TableKey";
		private const string ModalVal             = "IsModalDialog";
		/// <summary>
		/// Applied to the gcName cell of mandatory columns; the edit and delete refusal messages
		/// tell users that red columns cannot be changed.
		/// </summary>
		private static readonly System.Drawing.Color RequiredColumnRowColor  = System.Drawing.Color.Red;

		//--------------------------------------------------------------------
		// Applet path.
		//--------------------------------------------------------------------

		protected override string PageUrl { get { return "MetaData/MetaDataWizards/"; } }

		/// <summary>
		///  Constructor
		/// </summary> 
		public TableContentApplet()
		{ }

		/// <summary>
		///  Entry point for Non-modal window into Content Wizard
		/// </summary>
		public Result InitView(int tableKey)
		{
			Result oResult = Result.Success;

			// The key is saved before loading so the add, edit and reload handlers can read it
			// back. No modal flag is saved, so OnFinishContentApplet takes its CloseApplet branch
			// for views opened this way.
			this.SaveStateValue(TableKey, tableKey);
			oResult = LoadStoreTableAndColumns(tableKey);

			// The page is shown only when loading succeeded; a table key that is not found yields
			// an error result instead.
			if ( oResult.IsSuccess )
				oResult = SetViewPage(PagePath + "/TableContent.aspx");

			return oResult;
		}

		/// <summary>
		///  Entry point from either modal or non-modal window into Content Wizard
		/// </summary>
		public Result InitView(int tableKey, bool isModal)
		{
			Result oResult = Result.Success;

			// This flag decides which close call OnFinishContentApplet makes later.
			this.SaveStateValue(ModalVal, isModal);
			this.SaveStateValue(TableKey, tableKey);

			oResult = LoadStoreTableAndColumns(tableKey);

			if ( oResult.IsSuccess )
			{
				if ( isModal )  
				{	
					// Both branches open the same page at 800 by 636; only the modal window is
					// given a caption.
					oResult = OpenModalWindow(this.PageUrl + "TableContent.aspx", 800, 636, "Table Content Wizard");					
				}
				else
				{	
					oResult = OpenWindow(this.PageUrl + "TableContent.aspx", 800, 636);
				}
			}

			// The title script is queued even when loading failed.
			this.Page.AddCommand(new CmdRenderScript("document.title = 'Table Content Wizard';"));

			return oResult;

		}

		/// <summary>
		/// Entry into page if needed for other stuff..
		/// </summary>
		protected override Result InitialLoad()
		{
			Result oResult = Result.Success;

			// The grid is filled only when the URL contains TableContent in any letter case, for
			// example .../MetaDataWizards/TableContent.aspx; requests for other pages skip it.
			if ( this.Page.Request.RawUrl.ToUpper().IndexOf("TABLECONTENT") != -1 )
			{
				oResult = PopulateColumnsGrid();
			}

			return oResult;
		}

		/// <summary>
		/// cleanup properties if needed..
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			// AllPFs and AllEventHandlers are stored by SynchronizeTable; clearing them keeps a
			// later run from reusing an earlier run's list or handlers.
			this.ClearStateValue(TableKey);
			this.ClearStateValue(ModalVal);
			this.ClearStateValue("AllPFs");
			this.ClearStateValue("AllEventHandlers");
		}


		/// <summary>
		///  User selects next button, process the form, return to launching applet.
		/// </summary>
		public Result OnFinishContentApplet()
		{
			Result oResult = Result.Success;

			// With no saved flag the whole applet closes; false closes the non-modal view; true
			// closes the modal view and returns the table key to the caller when one is stored.
			if ( this.GetStateValue(ModalVal) == null )
			{
				oResult = CloseApplet();
			}
			else if ( !(bool)this.GetStateValue(ModalVal) )
			{
				oResult = base.CloseView();
			}
			else if ( this.GetStateValue(TableKey) != null )
			{
				oResult = base.CloseModalView((int)this.GetStateValue(TableKey));
			}
			else
			{
				oResult = base.CloseModalView();
			}

			return oResult;
		}


		/// <summary>
		///  Open the column wizard, reload the columns when closed.
		/// </summary>
		public Result OnAddColumnClick()
		{
			Result oResult = Result.Success;
			// The cast needs the key saved by InitView.
			int tableKey = (int)this.GetStateValue(TableKey);
			// OnColumnAppletClosed runs when the column wizard closes and reloads the grid so the
			// new column shows.
			oResult = CallChildApplet("Welririx.MetaData.MetaDataWizards.ColumnWizardApplet", new EventDelegate(OnColumnAppletClosed), tableKey, true);
			return oResult;
		}

		public Result OnColumnAppletClosed(params object[] vals)
		{
			return ReloadColumnsGrid();		
		}


		/// <summary>
		///  Delete the selected column.
		/// </summary>
		public Result OnDeleteColumnClick()
		{
			Result oResult = Result.Success;
			GridState gridState = this.GetControlValue("gColumns") as GridState;
			if ( gridState != null )
			{
				// Only the first key in DeletedKeys is used, so when several rows are marked, one
				// column is deleted per click.
				if ( gridState.DeletedKeys.Count > 0 )
				{
					// int.Parse throws on a key that is not numeric.
					int key = int.Parse(gridState.DeletedKeys[0].ToString());
					oResult = DeleteColumn(key);
				}
			}
			else
			{
				oResult = new Result(510032, ResultSeverity.Error, "Unable to locate the grid state for table content.");
			}

			// The grid is refilled on failure because the page stays open to show the error.
			if ( !oResult.IsSuccess )
				PopulateColumnsGrid(); // refill the grid, we still stay on the page after the error message.
				
			return oResult;
		}

		public Result OnSynchronizeClick()
		{
			Result oResult = Result.Success;

			// Relies on the table stored under TableCompId by LoadStoreTableAndColumns and reloads
			// it, so synchronization sees the current stored values.
			ITable table = (ITable)CompList.GetByID(TableCompId);
			table.Load();

			oResult = SynchronizeTable(table);
		
			return oResult;
		}

		public Result OnEditColumnClick(string key)
		{
			Result oResult = Result.Success;
			// Int32.Parse throws on a key string that is not numeric.
			int intkey = Int32.Parse(key);
			oResult = EditColumn(intkey);
			return oResult;
		}

		#region Synchronize and Compile
		public Result SynchronizeTable(ITable table)
		{
			Result oResult = Result.Success;
			string pfName;
			ArrayList allPFs = new ArrayList();

			// PreSynchronizeTable fills pfName and the list of affected product families. A
			// non-null pfName means the user must confirm before anything is synchronized.
			oResult = MetaWizardUtils.PreSynchronizeTable(table, base.CurrentUser, out pfName, ref allPFs);

			if ( oResult.IsSuccess )
			{
				string formulaNames = null;

				// Event handlers are loaded only when product families are listed. They are kept
				// in state so DoSynchronize can rebuild their formulas, even after the
				// confirmation round trip.
				if ( allPFs.Count > 0 )
				{
					IEventHandlerCollection handlerColl = (IEventHandlerCollection)this.NewComponent("Welririx.Core.EventHandlerCollection", base.CurrentUser);
					if ( handlerColl != null )
					{
						oResult += handlerColl.LoadHandlersForAllAgencyProducts(allPFs, ref formulaNames);

						if ( oResult.IsSuccess )
						{
							// Saved only if the combined result, including the handler load, is
							// still a success.
							this.SaveStateValue("AllEventHandlers", handlerColl);
						}
					}
				}

				if ( pfName != null )
				{
					// With pfName "Sales" and formulaNames "Rate", the message names Sales, leaves
					// blank lines, then names Rate; without formulas the second placeholder
					// becomes empty.
					string msg = "The following product family will be affected: \n    {0}\n\n\n{1}";
					string formulaMsg = "";
					if ( formulaNames != null )
					{
						formulaMsg = "The following formula will be affected: \n    {0}";
						formulaMsg = string.Format(formulaMsg, formulaNames);
					}

					msg = string.Format(msg, pfName, formulaMsg);

					// Opening the box does not wait for an answer; the work continues in
					// OnWizardMessageBoxClosed, which needs the list saved next.
					oResult += OpenMessageBox(msg,
						CmdShowMessageBox.MessageBoxType.ContinueCancelCancel,
						null,
						null,
						480, 400,
						true,
						new EventDelegate(OnWizardMessageBoxClosed));

					this.SaveStateValue("AllPFs", allPFs);
				}
				else
				{
					// Adds the table's own product family when it is not already listed, so it is
					// synchronized once and never twice.
					if ( !allPFs.Contains(table.ProductFamily.Name) )
						allPFs.Add(table.ProductFamily.Name);

					oResult = DoSynchronize(allPFs, table);
				}
			}

			return oResult;
		}


		/// <summary>
		/// Used by the confirmation callback, which has no table reference, so it takes the table
		/// stored under TableCompId.
		/// </summary>
		private Result DoSynchronize(ArrayList oAllPFs)
		{
			ITable table = (ITable)CompList.GetByID(TableCompId);
			return DoSynchronize(oAllPFs, table);
		}

		private Result DoSynchronize(ArrayList oAllPFs, ITable table)
		{
			Result oResult = Result.Success;

			DataSetPager dsStructErr;
			string       messageString;

			// synchronize real, temporary, and history tables
			oResult = MetaWizardUtils.SynchronizeTable(table, CurrentUser, out dsStructErr, out messageString, oAllPFs); 


			// if there were database errors, display in applet
			if ( oResult.IsSuccess )
			{
				// Structural errors come back as rows in the first table of dsStructErr. They are
				// shown in a child applet, and the result is then turned into an error so no
				// success message follows.
				if ( dsStructErr.Tables.Count > 0  &&  dsStructErr.Tables[0].Rows.Count > 0 )
				{
					oResult = CallChildApplet("Welririx.MetaData.MetaDataWizards.DisplayDatabaseErrorsApplet",
						 null, 
						dsStructErr);

					if ( oResult.IsSuccess )
						oResult = new Result(510041, ResultSeverity.Error, "Error while creating data table");
				}
				else if ( messageString != null  &&  messageString.Length > 0 )
				{
					// A non-empty message string means generating the business objects failed; its
					// text is appended as HTML and the result becomes an error.
					oResult = base.OpenMessageBox(
						"<b>Compilation Aborted:  </b>" +
						"Unexpected errors occurred while creating the business objects" +
						" for product family " + ((IProductFamilyBase)table.ProductFamily).Name + ".<br><br>" +
						messageString);

					if ( oResult.IsSuccess )
						oResult = new Result(510042, ResultSeverity.Error, "Error while compiling code");
				}
			}

			// rebuild formulas
			if ( oResult.IsSuccess )
			{
				// Formulas are rebuilt only after the table synchronized cleanly, and only for
				// handlers that SynchronizeTable saved.
				IEventHandlerCollection handlerList = (IEventHandlerCollection)this.GetStateValue("AllEventHandlers");
				if ( handlerList != null  &&  handlerList.Count > 0 )
				{
					string errorMsg = null;
					oResult += handlerList.RebuildFormulasForAgencyProductFamily(ref errorMsg);
					// An error message from the rebuild counts as a failure even when the returned
					// result does not.
					if ( errorMsg != null  &&  errorMsg.Length > 0 )
					{
						oResult += new Result(510042, ResultSeverity.Error, errorMsg);
					}
				}

				// display results
				if ( oResult.IsSuccess )
				{
					// On success the combined result is replaced by the result of opening this
					// box.
					oResult = OpenMessageBox("Your business object has been" + 
						" successfully deployed and generated.");
				}	
			}

			return oResult;
		}


		public Result OnWizardMessageBoxClosed(params object[] args)
		{
			Result oResult = Result.Success;

			string answer = "";
			// args[0] holds the button that was pressed; null or empty args leave the result a
			// success and do nothing.
			if ( args != null  &&  args.Length > 0 )
			{
				answer = args[0].ToString();
				if ( answer == CmdShowMessageBox.MessageBoxButton.Continue.ToString() )
				{
					ArrayList allPFs = (ArrayList)this.GetStateValue("AllPFs");
					if ( allPFs != null )
					{
						oResult = DoSynchronize(allPFs);
					}
					else
					{
						oResult = new Result(510042, ResultSeverity.Error, "Error Retrieving all product families");
					}
				}
				else
				{
					// Any button other than Continue cancels with a validation result rather than
					// an error.
					oResult = new Result(510042, ResultSeverity.Validation, "Synchronization Canceled");
				}
			}
			return oResult;
		}
		#endregion

		/// <summary>
		/// When the table is not found, an error is added but the columns are still loaded and
		/// stored, so the grid always has a collection to bind to.
		/// </summary>
		private Result LoadStoreTableAndColumns(int tableKey)
		{
			Result oResult = Result.Success;

			ITable table = (ITable)ServerApplication.NewComponent(TableMoniker, null, base.CurrentUser);
			table.Key = tableKey;

			oResult = table.LoadByKey();
			
			if (oResult.IsNoDataFound)
			{
				oResult += new Result(510033, ResultSeverity.Error, "Table key " + tableKey + " does not exist in the database.");
			}
			else
			{
				base.AddComponent(table, TableCompId);
			}

			IColumnCollection colls = (IColumnCollection)ServerApplication.NewComponent(ColumnCollectionMoniker, null, base.CurrentUser);

			// Ordering is set before each load, here and in ReloadColumnsGrid, so the grid lists
			// columns by name.
			oResult += colls.SetOrderBy("Name", OrderByDirection.Ascending);			
			oResult += colls.LoadAllWithDomains(tableKey);

			// Finding no columns is treated as an error, as is any earlier failure.
			if (!oResult.IsSuccess || oResult.IsNoDataFound)
			{
				oResult += new Result(510034, ResultSeverity.Error, "Unable to load the domain columns.");
			}
			
			base.AddComponent(colls, CompCollId);

			return oResult;
		}


		private Result ReloadColumnsGrid()
		{
			Result oResult = Result.Success;

			if ( this.GetStateValue(TableKey) != null )
			{
				int tableKey = (int)this.GetStateValue(TableKey);
				IColumnCollection cols = this.CompList.GetByID(CompCollId) as IColumnCollection;
				if ( cols != null )
				{
					// The stored collection is cleared and reloaded in place rather than replaced,
					// so the object under CompCollId stays the same. When no columns come back,
					// the grid is not repopulated.
					cols.Clear();
					oResult += cols.SetOrderBy("Name", OrderByDirection.Ascending);
					oResult += cols.LoadAllWithDomains(tableKey);

					if ( oResult.IsSuccess && !oResult.IsNoDataFound )
					{
						oResult = PopulateColumnsGrid();
					}
				}
				else
				{
					oResult = new Result(510035, ResultSeverity.Error, "Unable to find the column collection for the table.");
				}
			}
			else
			{
				oResult = new Result(510036, ResultSeverity.Error, "Unable to locate the tables key.");
			}

			return oResult;
		}


		private Result PopulateColumnsGrid()
		{
			Result oResult = Result.Success;
			IColumnCollection cols = this.CompList.GetByID(CompCollId) as IColumnCollection;
			if ( cols != null )
			{
				GridState columnsGridState = null;
				Grid grid = null;

				// Get the grid state from the grid (page load) or the grid command (refresh)
				grid = this.FindControl("gColumns") as Grid;
				// On a page load the Grid control exists and its state is used. On a refresh only
				// the posted grid state is found, and its command is marked ClearFirst.
				if ( grid == null )
				{
					columnsGridState = this.GetControlValue("gColumns") as GridState;
					if ( columnsGridState == null )
					{
						oResult = new Result(510032, ResultSeverity.Error, "Unable to find the grid state while attempting to populate the columns.");
					}
					else
					{
						columnsGridState.GridCommand.ClearFirst = true;
					}
				}
				else
				{
					columnsGridState = grid.State;
				}

				// set the data source
				if ( columnsGridState != null )
					columnsGridState.DataSource = cols;

				// highlight the mandatory columns
				cols.CollectionPaged -= new EventHandler<PagerEventArgs>(ChangeGridForeground);
				// Removing the handler before adding it keeps a single subscription however often
				// the grid is populated, so each paging event colors the rows once; the direct
				// call colors the rows already loaded.
				cols.CollectionPaged += new EventHandler<PagerEventArgs>(ChangeGridForeground);
				ChangeGridForeground(cols, null);
			}
			return oResult;
		}

		/// <summary>
		/// Finds the grid state the same way PopulateColumnsGrid does, then colors every mandatory
		/// column in cols.List. When no grid state is found, coloring is skipped and nothing is
		/// reported, because the result is not returned.
		/// </summary>
		private void ChangeGridForeground(object sender, PagerEventArgs e)
		{
			IColumnCollection cols = sender as IColumnCollection;
			Result oResult = Result.Success;
			if ( cols != null )
			{
				Grid grid = null;
				GridState columnsGridState = null;

				// Get the grid state from the grid (page load) or the grid command (refresh)
				grid = this.FindControl("gColumns") as Grid;
				if ( grid == null )
				{
					columnsGridState = this.GetControlValue("gColumns") as GridState;
					if ( columnsGridState == null )
					{
						oResult = new Result(510032, ResultSeverity.Error, "Unable to find the grid state while attempting to populate the columns.");
					}
				}
				else
				{
					columnsGridState = grid.State;
				}

				// highlight the mandatory columns
				if ( oResult.IsSuccess )
				{
					for ( int i = 0; i < cols.List.Count; i++ )
					{
						PopulateSingleColumn(columnsGridState, (IColumn)cols[i]);
					}
				}
			}
		}

		private Result PopulateSingleColumn(GridState columnsGridState, IColumn column)
		{
			Result oResult = Result.Success;

			if ( MetaDataUtils.IsMandatoryColumn(column.Table, column.Name) )
			{
				// Only the gcName cell of the row keyed by the column's key is colored.
				oResult = columnsGridState.SetCellForeground(column.Key.ToString(), "gcName", RequiredColumnRowColor);
			}

			return oResult;
		}

		private Result EditColumn(int key)
		{
			Result oResult = Result.Success;
			IColumnCollection cols = this.CompList.GetByID(CompCollId) as IColumnCollection;

			if ( cols != null )
			{
				IColumn column = null;
				// A linear search by key over the loaded collection; a key that is not in it gives
				// an error below.
				foreach (IColumn c in cols)
				{
					if (c.Key == key)
					{
						column = c;
						break;
					}
				}
				if ( column != null )
				{
					// Mandatory columns are refused with a message, not an error result.
					if ( MetaDataUtils.IsMandatoryColumn(column.Table, column.Name) )
					{
						oResult = base.OpenMessageBox("The column you have selected is required by the system.  Only columns that are not red can be edited.");
					}
					else
					{
						int tableKey = (int)this.GetStateValue(TableKey);
						// Passing the column key as well as the table key opens the column wizard
						// on that column; closing it reloads the grid, as after adding.
						oResult = base.CallChildApplet("Welririx.MetaData.MetaDataWizards.ColumnWizardApplet", new EventDelegate(OnColumnAppletClosed), tableKey, key, true);
					}
				}
				else
				{
					oResult = new Result(510037, ResultSeverity.Error, "Unable to locate the column selected for editing.");
				}
			}
			else
			{
				oResult = new Result(510035, ResultSeverity.Error, "Unable to find the column collection for column modification.");
			}

			return oResult;
		}

		private Result DeleteColumn(int key)
		{
			Result oResult = Result.Success;
			IColumnCollection cols = this.CompList.GetByID(CompCollId) as IColumnCollection;

			if ( cols != null )
			{
				IColumn column = null;
				foreach (IColumn c in cols)
				{
					if (c.Key == key)
					{
						column = c;
						break;
					}
				}
				if ( column != null )
				{
					if ( MetaDataUtils.IsMandatoryColumn(column.Table, column.Name) )
					{
						// After a refusal the grid is reloaded once the message box has opened.
						oResult = base.OpenMessageBox("The column you have selected is required by the system.  Only columns that are not red can be deleted.");
						if ( oResult.IsSuccess )
						{
							oResult += ReloadColumnsGrid();
						}
					}
					else
					{
						// The delete runs in a provider transaction. It is committed only if the
						// delete succeeded, rolled back if the delete failed, and also rolled back
						// if anything throws.
						oResult = base.CurrentUser.GetProvider().BeginTransaction();
						if ( oResult.IsSuccess )
						{
							try
							{
								oResult = column.Delete();
								if ( oResult.IsSuccess )
								{
									oResult = base.CurrentUser.GetProvider().Commit();
								}
								else
								{
									oResult += base.CurrentUser.GetProvider().Rollback();
								}

								if ( oResult.IsSuccess )
								{
									int tableKey = (int)this.GetStateValue(TableKey);
									// The collection is cleared before it is reloaded, as in
									// ReloadColumnsGrid; the grid shows the same collection.
									cols.Clear();
									oResult = cols.LoadAllWithDomains(tableKey);
								}
							}
							catch ( Exception ex )
							{
								oResult = new Result(510038, ResultSeverity.Error, "Error occurred while attempting to delete the selected column.", ex);
								// The rollback result is added to the error so that both are
								// reported.
								oResult += base.CurrentUser.GetProvider().Rollback();
							}
						}
					}
				}
				else
				{
					oResult = new Result(510039, ResultSeverity.Error, "Unable to locate the column selected for deletion.");
				}
			}
			else
			{
				oResult = new Result(510035, ResultSeverity.Error, "Unable to find the column collection for delete process.");
			}

			return oResult;
		}
	}

	public enum WizColumnType
	{
		Normal,
		CodeDefinitionLink, 
		Enumeration,
		ForeignKeyLink
	}
}
