using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.MetaData;
using Welririx.Core.Business;
using Welririx.Core.DataTypes;
using Welririx.Core.Data;

namespace Welririx.MetaData.MetaDataWizards
{	
		/// <summary>
	/// Summary description for ColumnWizardApplet.
	/// </summary>
	public partial class ColumnWizardApplet : ChildVisualApplet
	{
		#region Public Methods

		public ColumnWizardApplet()
		{

		}

		/// <summary>
		/// Initialize the view and set the navigation.
		/// </summary>
		/// <param name="tableKey"></param>
		public Result InitView(int tableKey)
		{
			Result result = Result.Success;

			this.SaveStateValue(ModalVal, false);
			this.SaveStateValue(TableKey, tableKey);

			result = InitTable(tableKey);

			if (result.IsSuccess)
			{
				result = this.SetViewPage(PagePath + "/ColumnType.aspx");
			}

			return result;
		}

		/// <summary>
		/// Initialize the view and set the navigation.  Specify if this should be a modal window
		/// or an action window.
		/// </summary>
		/// <param name="tableKey"></param>
		/// <param name="isModal"></param>
		public Result InitView(int tableKey, bool isModal)
		{
			Result result = Result.Success;

			this.SaveStateValue(ModalVal, isModal);
			this.SaveStateValue(TableKey, tableKey);

			result = InitTable(tableKey);

			if (isModal && result.IsSuccess)
			{
				// A failed table initialization skips the modal branch and still opens a non-modal
				// window.
				result = OpenModalWindow(PagePath + "/ColumnType.aspx", 600, 436, "Column Wizard");
			}
			else
			{
				result = OpenWindow(PagePath + "/ColumnType.aspx", 600, 436);
			}

			Page.AddCommand(new CmdRenderScript("document.title = 'Column Wizard';"));
			return result;
		}

		/// <summary>
		/// Initialize the edit column wizard.
		/// </summary>
		/// <param name="tableKey"></param>
		/// <param name="columnKey"></param>
		/// <param name="isModal"></param>
		/// <returns></returns>
		public Result InitView(int tableKey, int columnKey, bool isModal)
		{
			Result result = Result.Success;

			this.SaveStateValue(ModalVal, isModal);
			this.SaveStateValue(TableKey, tableKey);
			this.SaveStateValue(ColumnKey, columnKey);

			result = InitTable(tableKey);

			if (result.IsSuccess)
			{
				result = InitColumn(columnKey);
			}

			// A failed initialization still opens a window, but as a non-modal one.
			if (isModal && result.IsSuccess)
			{
				result = OpenModalWindow(PagePath + "/ColumnEdit.aspx", 600, 536, "Edit Column");
			}
			else
			{
				result = OpenWindow(PagePath + "/ColumnEdit.aspx", 600, 536);
			}

			Page.AddCommand(new CmdRenderScript("document.title = 'Edit Column';"));

			return result;
		}

		#endregion


		#region ControlEvents

		/// <summary>
		/// Initialize the component list with the table and column tables.  If the page being navigated to 
		/// is the CardinalityColumn page, check for an existing value pair within the state and set the 
		/// radio buttons to the correct value.
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			// The page is chosen by a substring match on the raw URL. "ColumnType" is tested first
			// and also matches any URL containing that text.
			if (Page.Request.RawUrl.IndexOf("ColumnType") != -1)
			{
				//--------------Check for the column type and set the dd control-------------------------
				if (GetStateValue(ColumnType)==null)
				{
					// The first visit to the type page defaults the type to Normal, so the cast
					// below never sees null.
					this.SaveStateValue(ColumnType, WizColumnType.Normal);
				}
				WizColumnType wizType = (WizColumnType)GetStateValue(ColumnType);

				DropDownBox ddb = FindControl("ddbTypes") as DropDownBox;
				if (ddb != null)
				{
					switch(wizType)
					{
						case WizColumnType.Normal:
							ddb.DefaultValue = "Normal";
							result = SwapView("uccDescription", "ColumnNormalDesc.ascx");
							break;
						case WizColumnType.CodeDefinitionLink:
							ddb.DefaultValue = "CodeDefinitionLink";
							result = SwapView("uccDescription", "ColumnCodeDesc.ascx");
							break;
						case WizColumnType.Enumeration:
							ddb.DefaultValue = "Enumeration";
							result = SwapView("uccDescription", "ColumnEnumDesc.ascx");
							break;
						case WizColumnType.ForeignKeyLink:
							ddb.DefaultValue = "ForeignKeyLink";
							result = SwapView("uccDescription", "ColumnForeignDesc.ascx");
							break;
					}
				}
				else
				{
					result = new Result(51006L, ResultSeverity.Severe, "Unable to find column type control.");
				}
				//----------------------------------------------------------------------
			}
			else if (Page.Request.RawUrl.IndexOf("ColumnDataType") != -1)
			{
				ColumnDataType cdt = Page as ColumnDataType;

				//-----------Find the control, load it, then fill in the description view of 'varchar'------
				DropDownBox ddb = cdt.FindControl("ddbDataType") as DropDownBox;

				if (ddb != null)
				{
					foreach (string colType in Enum.GetNames(typeof(SqlDatabaseType)))
					{
						// Float8 is listed under the label "Float", but its value stays "Float8".
						// None is never offered.
						if (colType == "Float8")
						{
							ddb.AddItem(new DropDownItem("Float", colType));
						}
						else if (colType != "None")
						{
							ddb.AddItem(new DropDownItem(colType, colType));
						}
					}

					result = SwapDescAndInfo(ddb);
				}
				else
				{
					result = new Result(51007L, ResultSeverity.Severe, "Unable to find column datatype control.");
				}
			}
			else if (Page.Request.RawUrl.IndexOf("ColumnWizardSummary.aspx") != -1)
			{
				result = SetSummaryBoxes();
			}
			else if (Page.Request.RawUrl.IndexOf("ColumnEnumType.aspx") != -1)
			{
				result = LoadEnumerationApplet();
			}
			else if (Page.Request.RawUrl.IndexOf("ColumnEdit.aspx") != -1)
			{
				result = LoadColumnEditDataType();
			}
			else if (Page.Request.RawUrl.IndexOf("ColumnTitleInfo.aspx") != -1)
			{
				if (GetStateValue(ColumnType) != null && (WizColumnType)GetStateValue(ColumnType) == WizColumnType.Enumeration && FindControl("ckBooleanDefault") != null)
				{
					((CheckBox)FindControl("ckBooleanDefault")).Visible = true;
				}
			}
			else if (Page.Request.RawUrl.IndexOf("ColumnSelectForeignKey.aspx") != -1)
			{	
				if (GetStateValue(Cardinality) != null)
				{
					//added check for all relationships to filter out welririx tables
					if (GetStateValue(Cardinality).ToString().ToUpper() != "MANY")
					{
						result = this.Page.AddCommand(new CmdAddRootTreeNode(TableTreeID, ConstructProductFamiliesRootNode(ProductFamiliesRootNodeText_Welririx)));
						result  += this.PopulateProductFamiliesRootNode(ProductFamiliesRootNodeText_Welririx);


						result = this.Page.AddCommand(new CmdAddRootTreeNode(TableTreeID, ConstructProductFamiliesRootNode(ProductFamiliesRootNodeText_Agency)));
						result  += this.PopulateProductFamiliesRootNode(ProductFamiliesRootNodeText_Agency);
					}
					else
					{
						ITable hostTable = (ITable) ServerApplication.NewComponent(TableMoniker, null, CurrentUser);
						hostTable.Key = Converter.CastToInt(GetStateValue(TableKey));
						result = hostTable.LoadByKey();

						if (result.IsSuccess)
						{
							result  = this.Page.AddCommand(new CmdAddRootTreeNode(TableTreeID, ConstructProductFamiliesRootNode(ProductFamiliesRootNodeText_Agency)));
							result  += this.PopulateProductFamiliesRootNode(ProductFamiliesRootNodeText_Agency, hostTable.ProductFamily.ProductFamilyKey);
						}
					}
				}


			}
			else if (Page.Request.RawUrl.IndexOf("CardinalityColumn.aspx") != -1)
			{
				RadioButtonArray rba = FindControl("rbaCardinality") as RadioButtonArray;
				if (rba != null)
				{
					// SetDefaultValues always seeds Cardinality with "One", so the value is
					// present here.
					string cardinality = GetStateValue(Cardinality).ToString();
					rba.Value = cardinality;
				}
			}
				// Removes the Save button from the search criteria page
				// if the column isn't a normal column
			else if(Page.Request.RawUrl.IndexOf("ColumnSearchCriteria.aspx") != -1)
			{
				WizColumnType colType = (WizColumnType)GetStateValue(ColumnType);
				// Only Normal columns keep the OK (save) button on the search criteria page.
				if(colType != WizColumnType.Normal)
				{
					// Remove Save Button from Navigation Bar
					NavigationBar nb = this.FindControl("nb1") as NavigationBar;

					if(nb != null)
					{
						// need to remove by going through collection
						foreach(Button bt in nb.Items)
						{
							if(bt.PredefinedType == Button.PredefinedButtons.OK)
							{
								nb.Items.Remove(bt);
								break;
							}
						}
					}
					else
					{
						result = new Result(51008L, ResultSeverity.Severe, "Unable to find the navigation bar on the search criteria page.");
					}

				}
				
				
			}
			return result;
		}

		/// <summary>
		/// Check the previous state setting amongst other things.
		/// </summary>
		/// <returns></returns>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			result = base.SetDefaultValues();

			if (result.IsSuccess)
			{
				if (CompList.GetByID(TableCompId) == null)
				{
					ITable table = (ITable)ServerApplication.NewComponent(TableMoniker, null, CurrentUser);
					base.AddComponent(table, TableCompId);
				}

				if (CompList.GetByID(ColumnCompId) == null)
				{
					IColumn column = (IColumn)ServerApplication.NewComponent(ColumnMoniker, null, CurrentUser);
					base.AddComponent(column, ColumnCompId);
				}

				// Every default pass resets cardinality to "One".
				this.SaveStateValue(Cardinality, "One");
			}

			return result;
		}

		/// <summary>
		/// Clean up all state variables set during process.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			this.ClearStateValue(ModalVal);
			this.ClearStateValue(ColumnType);
			this.ClearStateValue(ForeignTableKey);
			this.ClearStateValue(EnumStateKey);
			this.ClearStateValue(TableKey);
			this.ClearStateValue(ColumnKey);
			this.ClearStateValue(Cardinality);
			this.ClearStateValue("ColType");
		}


		/// <summary>
		/// On description view change, only the description area need to be updated.
		/// </summary>
		/// <returns></returns>
		public Result OnSelectColumnType()
		{
			Result result = Result.Success;
			WizColumnType wizType;

			result = GetColumnType(out wizType);

			string swapPage = "";

			switch (wizType)
			{
				case WizColumnType.CodeDefinitionLink:
					swapPage = "/ColumnCodeDesc.ascx";
					break;
				case WizColumnType.Enumeration:
					swapPage = "/ColumnEnumDesc.ascx";
					break;
				case WizColumnType.ForeignKeyLink:
					swapPage = "/ColumnForeignDesc.ascx";
					break;
				default:
					swapPage = "/ColumnNormalDesc.ascx";
					break;
			}

			result = SwapView("uccDescription", this.PagePath + swapPage);
			return result;
		}

		/// <summary>
		/// Get the column type chosen, save it to state and move on to the next state.
		/// </summary>
		/// <returns></returns>
		public Result OnNextTypeClicked()
		{
			Result result = Result.Success;
			WizColumnType wizType;

			result = GetColumnType(out wizType);

			if (result.IsSuccess)
			{
				// okToNext is always true here, so the synchronize prompt below is never shown
				// from this step.
				bool okToNext = true;

				if (okToNext)
				{
					if (GetStateValue(ColumnType) != null)
					{
						WizColumnType stateType = (WizColumnType)GetStateValue(ColumnType);
						// Changing the column type after a column was drafted clears the drafted
						// column, so values from another type are not carried over.
						if (wizType != stateType && CompList.GetByID(ColumnCompId) != null)
						{
							IColumn col = CompList.GetByID(ColumnCompId) as IColumn;
							col.Clear();
						}
					}
					
					this.SaveStateValue(ColumnType, wizType);
					result = this.SetViewPage(this.PagePath + "/ColumnTitleInfo.aspx");
				}
				else
				{
					base.OpenMessageBox("Synchronize the table before creating a foreign key link.", new EventDelegate(OnReturnFromSyncPrompt));
				}
			}

			return result;
		}

		/// <summary>
		/// Check if parent table has been synced.
		/// </summary>
		/// <returns></returns>
		private bool IsParentSynced()
		{
			bool isSynced = false;
			ITable hostTable = CompList.GetByID(TableCompId) as ITable;
			if (hostTable != null && hostTable.TableStatus == MetaDataTableStatus.Synchronized)
				isSynced = true;

			return isSynced;
		}

		/// <summary>
		/// Return from the message box.
		/// </summary>
		/// <param name="vals"></param>
		/// <returns></returns>
		public Result OnReturnFromSyncPrompt(params object[] vals)
		{			
			return this.CloseModalView();
		}

		/// <summary>
		/// Close the applet from the close button click.
		/// </summary>
		/// <returns></returns>
		protected Result OnCloseColumnWizClick()
		{
			return this.CloseModalView();
		}

		/// <summary>
		/// Back to column type wizard settings.
		/// </summary>
		/// <returns></returns>
		public Result OnPreviousTitleClicked()
		{
			return this.SetViewPage(this.PagePath + "/ColumnType.aspx");
		}

		/// <summary>
		/// Move the next state: important to check for reserved db words.
		/// </summary>
		/// <returns></returns>
		public Result OnNextTitleClicked()
		{
			Result result = Result.Success;
			IColumn col = (IColumn)CompList.GetByID(ColumnCompId);

			if (col != null)
			{
				// A CommonID containing a space is rejected before the reserved-word check.
				// AddOrUpdateColumn also strips spaces as a second safeguard.
				if (col.CommonID.IndexOf(" ") == -1)
				{
					bool isReserved = MetaDataApplet.IsReservedWord(col.CommonID);
					
					if (!isReserved)
					{
						WizColumnType type = (WizColumnType)GetStateValue(ColumnType);

						switch (type)
						{
							case WizColumnType.ForeignKeyLink:
								result = SetViewPage(this.PagePath + "/CardinalityColumn.aspx");
								break;
							case WizColumnType.Normal:
								result = SetViewPage(this.PagePath + "/ColumnDataType.aspx");
								break;
							case WizColumnType.Enumeration:
								//-------------------------------Just do Yes No column-------------------------------------
								if (GetControlValue("ckBooleanDefault") != null && (bool)GetControlValue("ckBooleanDefault"))
								{
									IEnumerationGrouping group = (IEnumerationGrouping)(ServerApplication.NewComponent(EnumCollMoniker, null, CurrentUser));
									DBOperativeCollection dops = new DBOperativeCollection();
									dops.Add(new IDOperativeByCommonID("Metadata", "EnumerationGrouping.Name", "Yes No"));
									result = group.Load(dops);
									if (result.IsSuccess)
									{
										this.SaveStateValue(EnumStateKey, group.Key);
										// This call writes the column before the summary is shown,
										// so the summary page only displays data that is already
										// saved.
										result = AddEnumerColumn(group.Key);
									}

									if (result.IsSuccess)
									{
										result = SetViewPage(this.PagePath + "/ColumnWizardSummary.aspx");
									}
								}
								else
								{
									result = SetViewPage(this.PagePath + "/ColumnEnumType.aspx");
								}
								break;
							case WizColumnType.CodeDefinitionLink:
								result = CallChildApplet("Welririx.MetaData.MetaDataWizards.CodeDefinitionSearchApplet", new EventDelegate(OnCodeSearchClosed));					
								break;
						}
					}
					else
					{
						result = SetValidationMessage("ebName", "No database reserved words allowed.");
					}
				}
				else
				{
					result = SetValidationMessage("ebName", "No spaces allowed.");
				}
			}

			return result;
		}

		/// <summary>
		/// Go back to the title page
		/// </summary>
		/// <returns></returns>
		public Result OnPreviousCardinalityClick()
		{
			//Get whatever value is in the card controll and save it to state.
			string card = (string)GetControlValue("rbaCardinality");

			if (card != null)
			{
				this.SaveStateValue(Cardinality, card);
			}
			
			return this.SetViewPage(this.PagePath + "/ColumnTitleInfo.aspx");
		}

		/// <summary>
		/// Move to the next state.
		/// </summary>
		/// <returns></returns>
		public Result OnNextCardinalityClick()
		{
			Result result = Result.Success;
			string card = (string)GetControlValue("rbaCardinality");

			if (card != null)
			{
				bool okToNext=true;
				// If "ColType" was never saved, the page does not move and returns Success.
				if (GetStateValue("ColType") != null)
				{
					WizColumnType type = (WizColumnType)GetStateValue("ColType");
					// This reads the type that GetColumnType saved under "ColType", not the
					// ColumnType state key. A "MANY" foreign key requires the host table to be
					// synchronized first.
					if (type == WizColumnType.ForeignKeyLink && card.ToUpper()=="MANY" && !IsParentSynced())
					{
						okToNext = false;
					}
					if (okToNext)
					{
						this.SaveStateValue(Cardinality, card);
						result = SetViewPage(this.PagePath + "/ColumnSelectForeignKey.aspx");
					}
					else
					{
						base.OpenMessageBox("Synchronize the table before creating a foreign key link.", new EventDelegate(OnReturnFromSyncPrompt));
					}
				
				}
			}
			return result;
		}

		/// <summary>
		/// Previous data type click.
		/// </summary>
		/// <returns></returns>
		public Result OnPreviousDataTypeClick()
		{
			return this.SetViewPage(this.PagePath + "/ColumnTitleInfo.aspx");
		}

		/// <summary>
		/// Next data type click: on to the search criteria.
		/// </summary>
		/// <returns></returns>
		public Result OnNextDataTypeClick()
		{
			return this.SetViewPage(this.PagePath + "/ColumnSearchCriteria.aspx");
		}

		/// <summary>
		/// Previous select foreign key.
		/// </summary>
		/// <returns></returns>
		public Result OnPreviousForeignClick()
		{
			return this.SetViewPage(this.PagePath + "/CardinalityColumn.aspx");
		}

		/// <summary>
		/// On change of the combobox, change the description area.
		/// </summary>
		/// <returns></returns>
		public Result OnDataTypeChange()
		{
			return this.SwapDescAndInfo(this.PagePath + "/");
		}

		/// <summary>
		/// Finish button on level.
		/// </summary>
		/// <returns></returns>
		public Result OnFinishDataTypeClicked()
		{
			Result result = Result.Success;

			result = AddOrUpdateColumn();
			if (result.IsSuccess)
			{
				result = this.CloseModalView();
			}

			return result;
		}

		/// <summary>
		/// Previous search column criteria.  Go back to different pages depending on the column type.
		/// </summary>
		/// <returns></returns>
		public Result OnPreviousSearchClick()
		{
			Result result = Result.Success;

			WizColumnType colType = (WizColumnType)GetStateValue(ColumnType);

			switch (colType)
			{
				case WizColumnType.Normal:
					result = SetViewPage(this.PagePath + "/ColumnDataType.aspx");
					break;
				case WizColumnType.Enumeration:
					result = SetViewPage(this.PagePath + "/ColumnTitleInfo.aspx");
					break;
			}

			return result;
		}

		/// <summary>
		/// Next depending on the type.  Normal will add back into the database, enumeration will 
		/// link to the enumeration picker.
		/// </summary>
		/// <returns></returns>
		public Result OnNextSearchClick()
		{
			Result result = Result.Success;

			WizColumnType colType = (WizColumnType)GetStateValue(ColumnType);

			switch (colType)
			{
				case WizColumnType.Normal:
					result = AddOrUpdateColumn();
					if (result.IsSuccess)
					{
						result = SetViewPage(this.PagePath + "/ColumnWizardSummary.aspx");
					}
					break;
				case WizColumnType.Enumeration:
					result = SetViewPage(this.PagePath + "/ColumnEnumType.aspx");
					break;
			}


			return result;
		}

		/// <summary>
		/// Finish completed at column type wizard.
		/// </summary>
		/// <returns></returns>
		public Result OnFinishColumnWizClicked()
		{
			Result result = Result.Success;

			result = AddOrUpdateColumn();
			if (result.IsSuccess)
			{
				result = this.CloseModalView();
			}
				
			return result;		
		}

		/// <summary>
		/// After finishing out the select foreign key applet, update the column.
		/// </summary>
		/// <returns></returns>
		public Result OnSelectForeignKeyFinished(params object[] vals)
		{
			Result result = Result.Success;

			TreeSelectionState tss = GetControlValue(TableTreeID) as TreeSelectionState;
			string pId = tss.ActionNodeId;

			// IndexOf >= 0 also accepts an id that contains "Table_" anywhere, not only at the
			// start.
			if (pId.Length > 0 && pId.IndexOf(TableNodePrefix) >= 0)
			{
				// The node id has the form "Table_<key>", so everything after the first underscore
				// is parsed as the table key. For example, "Table_42" gives 42.
				int tableKey = Int32.Parse(pId.Remove(0,pId.IndexOf('_') + 1));

				ITable fkTable = (ITable)ServerApplication.NewComponent(TableMoniker, null, CurrentUser);
				fkTable.Key = tableKey;
				result = fkTable.LoadByKey();

				if (result.IsSuccess)
				{
					int newFamilyKey = fkTable.ProductFamily.ProductFamilyKey;
				
					result = fkTable.Clear();
					fkTable.Key = Converter.CastToInt(GetStateValue(TableKey));
					result = fkTable.LoadByKey();

					if (result.IsSuccess)
					{
						int oldFamilyKey = fkTable.ProductFamily.ProductFamilyKey;					
	
						bool sameFamily = oldFamilyKey == newFamilyKey;

						// One-to-many links must stay inside one product family. Cross-family
						// links are allowed only for "ONE". The family of the selected table is
						// read before fkTable is cleared and reused to load the host table.
						if (GetStateValue(Cardinality).ToString().ToUpper() == "MANY" && sameFamily == false)
						{
							base.OpenMessageBox("One-To-Many foreign key relationship across product families is not allowed.");
						}
						else
						{
							this.SaveStateValue(ForeignTableKey, tableKey);
							result = AddForeignKeyLinkColumn(tableKey);

							if (result.IsSuccess)
							{
								result = SetViewPage(this.PagePath + "/ColumnWizardSummary.aspx");
							}
						}
					}
				}
			}
			else
			{
				base.OpenMessageBox("Select a table.");
			}

			return result;
		}

		/// <summary>
		/// The returned sizeInfo tuple contains columns that depict if sizes are needed.
		/// </summary>
		/// <param name="vals"></param>
		/// <returns></returns>
		public Result OnCodeSearchClosed(params object[] vals)
		{
			Result result = Result.Success;

			// An action other than PREVIOUS or FINISH returns Success without moving to another
			// page.
			if (vals.Length > 0)
			{
				// vals[0] is the action. For "FINISH", vals[1] is the code definition table key
				// and vals[2] is its name, so at least three values are needed.
				string option = vals[0].ToString().ToUpper();

				if (option == "PREVIOUS")
				{
					result = SetViewPage(this.PagePath + "/ColumnTitleInfo.aspx");
				}
				else if (option == "FINISH")
				{
					if (vals.Length > 2)
					{
						int codeDef = (int)vals[1];
						string table = (string)vals[2];
						this.SaveStateValue(ForeignTableKey, codeDef);
						result = this.AddCodeLinkColumn(codeDef, table);

						if (result.IsSuccess)
						{
							result = this.SetViewPage(this.PagePath + "/ColumnWizardSummary.aspx");
						}
					}
					else
					{
						result = new Result(51009L, ResultSeverity.Severe, "Invalid code table data returned from the search selection.");
					}
				}
			}
			else
			{
				result = new Result(51009L, ResultSeverity.Severe, "No code table data was returned from the search selection.");
			}

			return result;
		}

		/// <summary>
		/// Move back to the title info page.
		/// </summary>
		/// <returns></returns>
		public Result OnPreviousEnumClick()
		{
			return this.SetViewPage(this.PagePath + "/ColumnTitleInfo.aspx");
		}

		/// <summary>
		/// On selection of a collection and finish button click, add the column to the 
		/// current state table and display summary information.
		/// </summary>
		/// <returns></returns>
		public Result OnFinishEnumClick()
		{
			Result result = Result.Success;

			
			TreeSelectionState tss = GetControlValueContaining(EnumerationManagerTreeID) as TreeSelectionState ; 

			if (tss!=null)
			{

				string pId = tss.ActionNodeId ;

				if (pId == null || pId.Length == 0 || pId == EnumerationGroupingsRootNodeID)
				{                        
					result = base.OpenMessageBox("You selected the enumeration root.  Select an enumeration collection from the tree.");
				}
				else if (pId.ToUpper().StartsWith("ENUMERATIONGROUPING_"))
				{
					// The id is "EnumerationGrouping_<key>", and everything after the first
					// underscore is the grouping key.
					int key = Int32.Parse(pId.Substring(pId.IndexOf("_") + 1 ));
					SaveStateValue(EnumStateKey, key);
					result = AddEnumerColumn(key);
					if (result.IsSuccess)
					{
						result = SetViewPage(this.PagePath + "/ColumnWizardSummary.aspx");
					}
				}
				else
				{
					result = base.OpenMessageBox("You selected an individual enumeration value.  Select an enumeration collection.");
				}
			}
			else
			{
				result = new Result(510010L, ResultSeverity.Severe, "Tree state was not found.");
			}
			

			return result;
		}

		/// <summary>
		/// Open the collection table to see the rows associated to the collection value.
		/// </summary>
		/// <returns></returns>
		public Result OnOpenCollectionTable()
		{
			Result result = Result.Success;

			IColumn col = CompList.GetByID(ColumnCompId) as IColumn;
			
			if (col != null)
			{
				string contMoniker = "Welririx.MetaData.MetaDataWizards.TableContentApplet";

				result = CallChildApplet(contMoniker, null, col.Table.Key, true);
			}
			else
			{
				result = new Result(51000L, ResultSeverity.Severe, "Unable to find table business object during summary page forward.");
			}

			return result;
		}

		/// <summary>
		/// Save the changes to the database.  Close the modal applet after closing.
		/// </summary>
		/// <returns></returns>
		public Result OnSaveEditColClick()
		{
			Result result = Result.Success;

			IColumn col = CompList.GetByID(ColumnCompId) as IColumn;

			if (col != null)
			{
				result = CurrentUser.GetProvider().BeginTransaction();

				if (result.IsSuccess)
				{
					try
					{
						//make sure integer, long and decimal types don't make 0 the default value...
						if (col.SqlType == SqlDatabaseType.Integer || col.SqlType == SqlDatabaseType.Long || col.SqlType == SqlDatabaseType.Decimal)
						{
							// For Integer, Long and Decimal columns, a default of "0" is stored as
							// an empty default.
							if (col.DefaultValue != null && col.DefaultValue == "0")
							{
								col.DefaultValue = "";
							}
						}

						result = col.Update();

						if (result.IsSuccess)
						{
							result = CurrentUser.GetProvider().Commit();
							if (result.IsSuccess)
							{
								result = this.CloseModalView();
							}
						}
						else
						{
							// The rollback result is added to the update failure, so the failure
							// is reported and the view stays open.
							result += CurrentUser.GetProvider().Rollback();
						}
					}
					catch (Exception ex)
					{
						CurrentUser.GetProvider().Rollback();
						result = new Result(510011L, ResultSeverity.Severe, "An error occurred while attempting to update the column.", ex);
					}
				}
			}
			else
			{
				result = new Result(510012L, ResultSeverity.Severe, "Unable to locate the column from the component list.");
			}
			

			return result;
		}
		
		/// <summary>
		/// Call the schema manager applet.
		/// </summary>
		/// <returns></returns>
		public Result OnSchemaManagerClick()
		{
			string navigationApplet = "Welririx.MetaData.MetaDataApplet";
			return CallChildApplet(navigationApplet, null, false);  
		}

		/// <summary>
		/// Call the create a table wizard.
		/// </summary>
		/// <returns></returns>
		public Result OnCreateATableClicked()
		{
			Result result =Result.Success ; 

			string addTableWizMoniker = "Welririx.MetaData.MetaDataWizards.AddTableWizard";
            
			result = CallChildApplet(addTableWizMoniker, new EventDelegate(AddTableClosed), false);
            
			return result ; 
		}

		public Result AddTableClosed(params object[] vals)
		{
			Result result = Result.Success ;

			// vals[0] is the new table key, or -1 when the add-table wizard was cancelled.
			int newTableKey = (int)vals[0] ; 
			
			// newTableKey == -1 if the user clicked on the cancel button
			if (newTableKey != -1)
			{
				ITable newTable = (ITable)base.NewComponent(TableMoniker) ; 
				if (newTable != null)
				{
					newTable.Key = newTableKey ;
					result = newTable.LoadByKey() ; 
					// A load that succeeds but finds no row does not rebuild the tree.
					if (result.IsSuccess && (!result.IsNoDataFound))
					{	
						result += PopulateProductFamiliesRootNode(ProductFamiliesRootNodeText_Agency); 
					}
				}
			}

			return result ; 
		}
		
		public Result OnSelectionChanged()
		{
			Result result = Result.Success;

			TreeSelectionState tss = GetControlValue(TableTreeID) as TreeSelectionState;
			string pId = tss.ActionNodeId;
			if (pId.StartsWith(TableNodePrefix)) //if the previous node selected was a table, enable the select button
			{				
				this.Page.AddCommand(new CmdSetInternalButtonDisabled("SelectButton", false)); 
			}
			else if (pId.StartsWith(ProductFamilyNodePrefix)) // if the previous node was a product family, disable it
			{
				this.Page.AddCommand(new CmdSetInternalButtonDisabled("SelectButton", true)); 
			}

			return result ; 
		}


		/// <summary>
		/// Populates the product families root node to contain all the product families that exist
		/// based on the node text passed in
		/// </summary>
		/// <param name="ProductFamiliesRootNodeText">product family root node text</param>
		/// <returns>result</returns>
		protected Result PopulateProductFamiliesRootNode(string ProductFamiliesRootNodeText)
		{
			// A key of 1 means no single-family filter, because only keys greater than 1 restrict
			// the query.
			return PopulateProductFamiliesRootNode(ProductFamiliesRootNodeText, 1);
		}

		/// <summary>
		/// Populates the product families root node to contain all the product families that exist
		/// based on the node text passed in
		/// </summary>
		/// <param name="ProductFamiliesRootNodeText">product family root node text</param>
		/// <param name="productFamilyKey"></param>
		/// <returns></returns>
		protected Result PopulateProductFamiliesRootNode(string ProductFamiliesRootNodeText, int productFamilyKey)
		{
			Result result = Result.Success ; 
        
			IProductFamilyCollection productFamilyCollection = (IProductFamilyCollection)(ServerApplication.NewComponent("Welririx.MetaData.ProductFamilyCollection", null, this.CurrentUser));    

			DBOperativeCollection dboCollection = new DBOperativeCollection(); 
			DBOperativeCollection orderByCollection = new DBOperativeCollection(); 

			// The Enhancement root lists families whose Owner is not "Welririx". Any other root
			// text gets the families whose Owner is "Welririx".
			if (ProductFamiliesRootNodeText == ProductFamiliesRootNodeText_Agency)
			{
				dboCollection.Add(new IDOperativeByCommonID("MetaData", "ProductFamily.Owner", ComparisonOperator.NotEqual, "Welririx"));
			}
			else
			{
				dboCollection.Add(new IDOperativeByCommonID("MetaData", "ProductFamily.Owner", ComparisonOperator.IsEqual, "Welririx"));
			}

			// If we are not populating the Product Family root with all product families
			// just select one
			if (productFamilyKey > 1)
			{
				dboCollection.Add(new IDOperativeByCommonID("MetaData", "ProductFamily.ProductFamilyKey", ComparisonOperator.IsEqual, productFamilyKey));
			}

			orderByCollection.Add(new IDOperativeByCommonID("MetaData", "ProductFamily.Name", OrderByDirection.Ascending));

			result += productFamilyCollection.Load( null, dboCollection, orderByCollection );

			if (ProductFamiliesRootNodeText == ProductFamiliesRootNodeText_Agency)
			{			
				// Reset the product family root node
				result += this.Page.AddCommand(new CmdResetNode(TableTreeID, ProductFamiliesRootNodeID_Agency));
				TreeNodeWeb rootTreeNode = ConstructProductFamiliesRootNode(ProductFamiliesRootNodeText);
				rootTreeNode.IsInitiallyExpanded = true;

				// Construct each of the prod fam nodes
				// ITERATE
				foreach (IProductFamily productFamily in productFamilyCollection)
				{				
					bool found = false;
					string name = productFamily.Name;

					// Families are grouped by the part of the name before the first dot. For
					// example, "Sales.Orders" and "Sales.Items" both appear as one node, "Sales".
					// That node keeps the key of the first such family in name order.
					if (name.IndexOf(".") != -1)
					{
						name = name.Substring(0,name.IndexOf("."));
					}

					for (int i = 0 ; i != rootTreeNode.Children.Count && !found ; i++ )
					{
						if ( name == ((TreeNodeWeb)rootTreeNode.Children[i]).DisplayText )
						{
							found = true ; 
						}
					}

					if (!found)
					{
							string productFamilyNodeId = ProductFamilyNodePrefix + productFamily.PrimaryKey ;

							TreeNodeWeb productFamilyNode = ConstructProductFamilyNode(productFamilyNodeId, name);
							rootTreeNode.Children.Add(productFamilyNode);
					}
				}		

				result += this.Page.AddCommand(new CmdTreeReplaceNode(TableTreeID, ProductFamiliesRootNodeID_Agency, rootTreeNode));
			}
			else
			{
				// Reset the product family root node
				result += this.Page.AddCommand(new CmdResetNode(TableTreeID, ProductFamiliesRootNodeID_Welririx));
				TreeNodeWeb rootTreeNode = ConstructProductFamiliesRootNode(ProductFamiliesRootNodeText);
				rootTreeNode.IsInitiallyExpanded = true;

				// Construct each of the prod fam nodes
				// ITERATE
				foreach (IProductFamily productFamily in productFamilyCollection)
				{			
					bool found = false;
					string name = productFamily.Name;

					if (name.IndexOf(".") != -1)
					{
						name = name.Substring(0,name.IndexOf("."));
					}

					for (int i = 0 ; i != rootTreeNode.Children.Count && !found ; i++ )
					{
						if ( name == ((TreeNodeWeb)rootTreeNode.Children[i]).DisplayText )
						{
							found = true ;
						}
					}

					if (!found)
					{
						string productFamilyNodeId = ProductFamilyNodePrefix + productFamily.PrimaryKey ;
						TreeNodeWeb productFamilyNode = ConstructProductFamilyNode(productFamilyNodeId, name);
						rootTreeNode.Children.Add(productFamilyNode);
					}
				}

				result += this.Page.AddCommand(new CmdTreeReplaceNode(TableTreeID, ProductFamiliesRootNodeID_Welririx, rootTreeNode));
			}

			return result ; 
		}

		/// <summary>
		/// Constructs the ProductFamiliesRoot node based on the rootNodeText passed in
		/// </summary>
		/// <param name="ProductFamiliesRootNodeText">product family root node text</param>
		/// <returns>product family root node</returns>
		protected TreeNodeWeb ConstructProductFamiliesRootNode(string ProductFamiliesRootNodeText)
		{
			string nodeId = "";

			if (ProductFamiliesRootNodeText == ProductFamiliesRootNodeText_Welririx)
			{
				nodeId = ProductFamiliesRootNodeID_Welririx;
			}
			else
			{
				nodeId = ProductFamiliesRootNodeID_Agency;
			}

			TreeNodeWeb productFamiliesRootNode = new TreeNodeWeb(nodeId, ProductFamiliesRootNodeText);
			productFamiliesRootNode.IconUrl = "none";
			productFamiliesRootNode.IsSortedByText = true;
			return productFamiliesRootNode ; 
		}

		/// <summary>
		/// Constructs the product family node based on the node id and node name passed in
		/// </summary>
		/// <param name="productFamilyID">product family node id</param>
		/// <param name="productFamilyName">product family name</param>
		/// <returns>product family node</returns>
		protected TreeNodeWeb ConstructProductFamilyNode(string productFamilyID, string productFamilyName)
		{
			TreeNodeWeb productFamilyNode = new TreeNodeWeb(productFamilyID, productFamilyName);
			productFamilyNode.IconUrl = "folder";
			return productFamilyNode ; 
		}

		/// <summary>
		/// Populates the product family node based on the node id passed in
		/// </summary>
		/// <param name="productFamilyNode">product family node id</param>
		/// <returns>result</returns>
		protected Result PopulateProductFamilyNode(string productFamilyNode)
		{
			Result result = Result.Success;

			// reset the node
			result += this.Page.AddCommand(new CmdResetNode(TableTreeID, productFamilyNode));

			// say no to more tree nodes
			result += this.Page.AddCommand(new CmdNoMoreTreeNodes(TableTreeID, productFamilyNode));

			int customTablesKey = ExtractPrimaryKey(productFamilyNode);
			
			IProductFamily customTablesProductFamily = (IProductFamily)(ServerApplication.NewComponent("Welririx.MetaData.ProductFamily", null, this.CurrentUser));

			if (customTablesProductFamily != null)
			{
				customTablesProductFamily.PrimaryKey = customTablesKey;
                result += customTablesProductFamily.LoadByKey();

				IProductFamilyCollection prefixProductFamilies = (IProductFamilyCollection)(ServerApplication.NewComponent("Welririx.MetaData.ProductFamilyCollection", null, this.CurrentUser));
				result = result + prefixProductFamilies.SetOrderBy("Name", OrderByDirection.Ascending);
				result += prefixProductFamilies.Load();

				// Add the prefix sub folders
				string parentName = customTablesProductFamily.Name;
				ArrayList names = new ArrayList();
				foreach (IProductFamily family in prefixProductFamilies)
				{

					// Only families nested directly under the parent name are shown, reduced to
					// their next name segment. For example, with parent "Sales",
					// "Sales.East.North" appears as "East". Duplicates are collapsed.
					if (family.Name.StartsWith(parentName + "."))
					{
						bool found = false;
						// Extract first part
						string name = family.Name.Substring((parentName.Length + 1));
                    
						if (name.IndexOf(".") != -1)
						{
							name = name.Substring(0,name.IndexOf("."));
						}

						// Add to the arraylist of families.
						for (int i = 0 ; i != names.Count && !found ; i++ )
						{
							if (name == (String) names[i] )
							{
								found = true ; 
							}
						}

						if (!found)
						{
							names.Add(name);

							string prefixProductFamilyNode = ProductFamilyNodePrefix + family.PrimaryKey ;

							result += this.Page.AddCommand(new CmdAddTreeNode(TableTreeID, productFamilyNode, ConstructProductFamilyNode(prefixProductFamilyNode, name)));
						}
					}
				}

				result = result + customTablesProductFamily.Tables.SetOrderBy("Name", OrderByDirection.Ascending);
				// Add the tables
				foreach (ITable table in customTablesProductFamily.Tables)
				{
					string tableNodeId;
					// The table with primary key 1 is left out of the tree.
					if ((int)table.PrimaryKey != 1) // check for MetaData table.
					{
						tableNodeId = TableNodePrefix + table.PrimaryKey ;
						result += this.Page.AddCommand(new CmdAddTreeNode(TableTreeID, productFamilyNode, ConstructTableNode(tableNodeId, table.Name)));
					}
				}
			}

			return result ; 
		}

		/// <summary>
		/// Constructs the table node based on the id and name passed in
		/// </summary>
		/// <param name="tableID">table node id</param>
		/// <param name="tableName">table name</param>
		/// <returns>table node</returns>
		protected TreeNodeWeb ConstructTableNode(string tableID, string tableName)
		{
			TreeNodeWeb tableNode = new TreeNodeWeb(tableID, tableName);
			tableNode.IconUrl = "page";
			tableNode.MightHaveChildren = false;
			return tableNode ; 
		}

		/// <summary>
		/// Extracts the primary key from the node id passed in. assumes node id structure is:
		/// 'type' + _ + 'primary key'
		/// ex. customtables_17
		/// </summary>
		/// <param name="nodeID">node id</param>
		/// <returns>the primary key contained within the node id</returns>
		protected int ExtractPrimaryKey(string nodeID)
		{
            // This takes everything after the first underscore. If there is no underscore, IndexOf
            // returns -1 and the whole id is parsed, so a non-numeric id throws.
            int primaryKey = int.Parse(nodeID.Remove(0,nodeID.IndexOf('_') + 1));

			return primaryKey ; 
		}

		/// <summary>
		/// Extracts the node prefix from the node id passed in. assumes the node is of the structure
		/// 'type' + '_' + 'primary key'
		/// ex.  customtables_17
		/// </summary>
		/// <param name="nodeID">node id</param>
		/// <returns>the node prefix contained within the node id</returns>
		protected string ExtractPrefix(string nodeID)
		{
			// The returned prefix includes the underscore. For example, "Family_17" gives
			// "Family_".
			string preFix = nodeID.Substring(0, nodeID.IndexOf('_') + 1);

			return preFix ; 
		}

		public Result PopulateNodeChildren()
		{
			Result result = Result.Success;
			TreeSelectionState tss = GetControlValue(TableTreeID) as TreeSelectionState;
			string pId = tss.ActionNodeId;

			if (pId.StartsWith(ProductFamilyNodePrefix))
			{
				result = PopulateProductFamilyNode(pId);
			}

			return result;
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Returns the selected column type into the out parameter.
		/// </summary>
		/// <param name="colType"></param>
		/// <returns></returns>
		private Result GetColumnType(out WizColumnType colType)
		{
			Result result = Result.Success;
			colType = WizColumnType.Normal;

			string column = GetControlValue("ddbTypes") as string;

			if (column != null && column.Length > 0)
			{
				colType = (WizColumnType)Enum.Parse(typeof(WizColumnType), column, true);
				this.SaveStateValue("ColType", colType);
			}
			else
			{
				result = new Result(510013L, ResultSeverity.Severe, "Unable to find the column type drop down control.");
			}

			return result;
		}

		/// <summary>
		/// Initialize the table based on the table key passed in.
		/// </summary>
		/// <param name="tableKey"></param>
		/// <returns></returns>
		private Result InitTable(int tableKey)
		{
			Result result = Result.Success;

			if (CompList.GetByID(TableCompId) != null)
			{
				ITable table = CompList.GetByID(TableCompId) as ITable;

				table.Key = tableKey;
				result = table.LoadByKey();
		
				if (result.IsNoDataFound)
				{
					result = new Result(510014L, ResultSeverity.Severe, "The table provided does not exist in the database.");
				}
			}
			else
			{
				result = new Result(510015L, ResultSeverity.Severe, "Unable to find the table in the component list.");
			}

			return result;
		}
		/// <summary>
		/// Loads a column with the column key, used for the edit column Wizard
		/// </summary>
		/// <param name="columnKey"></param>
		/// <returns></returns>
		private Result InitColumn(int columnKey)
		{
			Result result = Result.Success;

			if (CompList.GetByID(ColumnCompId) != null)
			{
				IColumn column = CompList.GetByID(ColumnCompId) as IColumn;

				column.Key = columnKey;
				result = column.LoadByKey();
		
				if (result.IsNoDataFound)
				{
					result = new Result(510015L, ResultSeverity.Severe, "The column requested was not found in the database.");
				}
			}
			else
			{
				result = new Result(510016L, ResultSeverity.Severe, "Column was not found in the component list for initialization.");
			}

			return result;
		}

		/// <summary>
		/// Swap between the description view and the info.
		/// </summary>
		/// <param name="box"></param>
		/// <returns></returns>
		private Result SwapDescAndInfo(DropDownBox box)
		{
			Result result = Result.Success;

			IColumn col = CompList.GetByID(ColumnCompId) as IColumn;

			if (col != null)
			{
				// VarChar is left as the drop-down's own default, and any other stored type is
				// selected explicitly.
				if (col.SqlType != SqlDatabaseType.VarChar)
				{
					box.DefaultValue = col.SqlType.ToString();
				}
				result = SwapInfoForType("", col.SqlType);
			}
			else
			{
				result = new Result(510016L, ResultSeverity.Severe, "Column was not found in the component list for swapping description info.");
			}

			return result;
		}

		/// <summary>
		/// Swap between the description view and the info.
		/// </summary>
		/// <param name="pageLoc"></param>
		/// <returns></returns>
		private Result SwapDescAndInfo(string pageLoc)
		{
			Result result = Result.Success;

			IColumn col = CompList.GetByID(ColumnCompId) as IColumn;

			if (col != null)
			{
				result = SwapInfoForType(pageLoc, col.SqlType);
			}
			else
			{
				result = new Result(510016L, ResultSeverity.Severe, "Column was not found in the component list for swapping information.");
			}

			return result;
		}

		/// <summary>
		/// Swap both views.
		/// </summary>
		/// <param name="pageLoc"></param>
		/// <param name="dataType"></param>
		/// <returns></returns>
		private Result SwapInfoForType(string pageLoc, SqlDatabaseType dataType)
		{
			Result result = Result.Success;
			//-----------------------------------swap out the description dataType description area--------------------
			Welririx.UI.Web.Controls.CmdSwapView swapView;
			result = SwapView("uccDescription", pageLoc + "DataTypeDescription.ascx", out swapView); 


			if (result.IsSuccess)
			{

				if (swapView != null)
				{
					if (swapView.Content.FindControl("lblDesc") != null)
					{
						Label lbl = (Label)swapView.Content.FindControl("lblDesc");
                       
						switch (dataType)
						{
								//----------Currency, Double, Float, Real, Smallmoney are SQlServer data types----
							case SqlDatabaseType.Double:
							case SqlDatabaseType.Float:
							case SqlDatabaseType.Real:
							case SqlDatabaseType.SmallMoney:
							case SqlDatabaseType.DateTime:
							case SqlDatabaseType.None:
								break;
							case SqlDatabaseType.Currency:
								result = SwapExtraInfo(pageLoc, "DataTypeInfoDefault.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.Currency);
								lbl.Text = DataTypeDescriptions.CurrencyDescription;
								break;
							case SqlDatabaseType.Decimal:
								result = SwapExtraInfo(pageLoc, "DataTypeInfoDecimal.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.Numeric);
								lbl.Text = DataTypeDescriptions.DecimalDescription;
								break;
							case SqlDatabaseType.Float8:
								result = SwapExtraInfo(pageLoc, "DataTypeInfoDefault.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.Numeric);
								lbl.Text = DataTypeDescriptions.Float8Description;
								break;
							case SqlDatabaseType.Integer:
								result = SwapExtraInfo(pageLoc, "DataTypeInfoDefault.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.Integer);
								lbl.Text = DataTypeDescriptions.IntegerDescription;
								break;
							case SqlDatabaseType.Long:
								result = SwapExtraInfo(pageLoc, "DataTypeInfoDefault.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.Integer);
								lbl.Text = DataTypeDescriptions.LongDescription;
								break;
							case SqlDatabaseType.LongVarBin:
								result = SwapExtraInfo(pageLoc, "DataTypeInfoDefault.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.None);
								lbl.Text = DataTypeDescriptions.LongVarCharDescription;
								break;
							case SqlDatabaseType.LongVarCharSrch:
								result = SwapExtraInfo(pageLoc, "DataTypeInfoDefault.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.None);
								lbl.Text = DataTypeDescriptions.LongVarCharSrchDescription;
								break;
							case SqlDatabaseType.VarChar:
								result = SwapExtraInfo(pageLoc, "DataTypeInfoVarChar.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.None);
								lbl.Text = DataTypeDescriptions.VarcharDescription;

								break;
							case SqlDatabaseType.Short:
								result = SwapExtraInfo(pageLoc, "DataTypeInfoDefault.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.Integer);
								lbl.Text = DataTypeDescriptions.ShortDescription;
								break;
							case SqlDatabaseType.Timestamp:
								result = SwapExtraInfo(pageLoc, "DataTypeInfoDefault.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.Time, true);
								lbl.Text = DataTypeDescriptions.TimestampDescription;
								break;
							case SqlDatabaseType.VarCharSrch:
								result = SwapExtraInfo(pageLoc, "DataTypeInfoVarChar.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.None);
								lbl.Text = DataTypeDescriptions.VarcharDescription;

								break;
						}
					 
					}
					else
					{
						result = new Result(510017L, ResultSeverity.Severe, "Unable to locate description label.");
					}
				}
				else
				{
					result = new Result(510018L, ResultSeverity.Severe, "Description control collection is null.");
				}

			}
			else
			{
				result = new Result(510018L, ResultSeverity.Severe, "Unable to swap the description view page.");
			}

			return result;
		}

		/// <summary>
		/// Swap the view page for the working control ( ie info area)
		/// </summary>
		/// <param name="pageLoc"></param>
		/// <param name="controlFile"></param>
		/// <param name="EBFormat"></param>
		/// <returns></returns>
		private Result SwapExtraInfo(string pageLoc, string controlFile, Welririx.UI.Web.Controls.EditBox.TextFormats EBFormat)
		{
			return SwapExtraInfo(pageLoc, controlFile, EBFormat, false);
		}

		/// <summary>
		/// Swap the extra view of the info
		/// </summary>
		/// <param name="pageLoc"></param>
		/// <param name="controlFile"></param>
		/// <param name="EBFormat"></param>
		/// <param name="hasPopup"></param>
		/// <returns></returns>
		private Result SwapExtraInfo(string pageLoc, string controlFile, Welririx.UI.Web.Controls.EditBox.TextFormats EBFormat, bool hasPopup)
		{
			Result result = Result.Success;
			//----load datatype information screen into the info area -------------------------------------
			Welririx.UI.Web.Controls.CmdSwapView infoView;
			result = SwapView("uccExtraInfo", pageLoc + controlFile, out infoView);

			if (result.IsSuccess)
			{
				if (infoView != null)
				{
					if (infoView.Content.FindControl("ebDefaultValue") != null)
					{
						Welririx.UI.Web.Controls.EditBox eb = (Welririx.UI.Web.Controls.EditBox)infoView.Content.FindControl("ebDefaultValue");
						eb.FormatType = EBFormat;

						if (hasPopup)
						{
							eb.HasPopupButton = true;
						}

						// A precision of "0" on the decimal info page is replaced with the default
						// precision of "38".
						if (controlFile == "DataTypeInfoDecimal.ascx" && ((string)GetControlValueContaining("DataPrecisionEditBox")).Trim() == "0")
						{
							SetControlValueContaining("DataPrecisionEditBox", DefaultPrecision);
						}
					}
					else
					{
						result = new Result(510019L, ResultSeverity.Severe, "Unable to locate the default value field.");
					}
				}
				else
				{
					result = new Result(510020L, ResultSeverity.Severe, "Error occurred while swapping the view page for datatypes.");
				}
			}

			return result;
		}

		/// <summary>
		/// Add or Update the column to the database.
		/// </summary>
		/// <returns></returns>
		private Result AddOrUpdateColumn()
		{
			Result result = Result.Success;

			IColumn col = CompList.GetByID(ColumnCompId) as IColumn;

			if (col != null)
			{
				// Spaces are removed from the common id, and the physical Name is the upper-cased
				// common id. For example, "Order Total" becomes CommonID "OrderTotal" and Name
				// "ORDERTOTAL".
				col.CommonID = col.CommonID.Replace(" ", "");
				col.Name = col.CommonID.ToUpper();

				ITable table = CompList.GetByID(TableCompId) as ITable;

				if (table != null)
				{
					col.Table = table;
					
					result = CurrentUser.GetProvider().BeginTransaction();

					if (result.IsSuccess)
					{
						try
						{
							result = col.Add();

							if (result.IsSuccess)
							{
								result = CurrentUser.GetProvider().Commit();
							}
							else
							{
								// The rollback result is added to the failure rather than
								// replacing it, so the original error from Add survives.
								result += CurrentUser.GetProvider().Rollback();
							}
						}
						catch (Exception ex)
						{
							result = new Result(510021L, ResultSeverity.Severe, "Error occurred while attempting to update the database.", ex);
							result += CurrentUser.GetProvider().Rollback();
						}
					}
				}
				else
				{
					result = new Result(510022L, ResultSeverity.Severe, "Unable to find the table for data modification.");
				}
			}
			else
			{
				result = new Result(510016L, ResultSeverity.Severe, "Unable to find the column for data modification.");
			}

			return result;
		}

		/// <summary>
		/// Should see the column info inside the summary block line.
		/// </summary>
		/// <returns></returns>
		private Result SetSummaryBoxes()
		{
			Result result = Result.Success;

			SubProcessBox box = FindControl("spbColSummary") as SubProcessBox;

			if (box != null)
			{
				IColumn col = CompList.GetByID(ColumnCompId) as IColumn;

				if (col != null)
				{

					WizColumnType type = (WizColumnType)GetStateValue(ColumnType);

					string text = "";

					switch (type )
					{
						case WizColumnType.ForeignKeyLink:
							if (GetStateValue(ForeignTableKey)!=null)
							{
								int tableKey = (int)GetStateValue(ForeignTableKey);
								ITable fkTable = (ITable)(ServerApplication.NewComponent(TableMoniker, null, CurrentUser));
								fkTable.Key = tableKey;

								result = fkTable.LoadByKey();

								if (result.IsSuccess)
								{
									box.Title = "Foreign Key Link added to table " + col.Table.CommonID;
									text = "<UL><LI><B>Column Name: </B> {0}</LI> <br> <LI><B>Common Name: </B> {1}</LI> <br> " +
										"<LI> <B> Foreign Key Table Family: </B> {2} </LI> <br> <LI> <B> Foreign Key Table Name: </B> {3} </LI> </UL>";

									//only allow for hack rules in the applet for one-many relationships
									//this is done by setting the edit rule to 'onopencollection' 
									//---------------------------------------------------
									if (GetStateValue(Cardinality).ToString().ToUpper() == "MANY")
									{
										box.OnEditRuleId = "OnOpenCollectionTable";
										text = string.Format(text, col.Name, col.CommonID, col.Table.ProductFamily.Name, col.Table.CommonID);
									}
									else
									{
										text = string.Format(text, col.Name, col.CommonID, fkTable.ProductFamily.Name, fkTable.CommonID);
									}
									box.Inner = text;
								}
								else
								{
									result += new Result(510023L, ResultSeverity.Severe, "Unable to load the code definition table.");
								}
							}
							else
							{
								result += new Result(510024L, ResultSeverity.Severe, "Unable to find the code definition table key.");
							}
							break;
						case WizColumnType.Normal:						
							box.Title = "Column added to table " + col.Table.CommonID;
							text = "<UL><LI><B>Column Name: </B> {0}</LI> <br> <LI><B>Common Name: </B> {1}</LI> <br> " +
								"<LI> <B> DataType: </B> {2} </LI> <br> <LI> <B> Description: </B> {3} </LI> </UL>";

							text = string.Format(text, col.Name, col.CommonID, col.SqlType.ToString(), col.Description);

							box.Inner = text;
							break;
						case WizColumnType.CodeDefinitionLink:
							if (GetStateValue(ForeignTableKey)!=null)
							{
								int tableKey = (int)GetStateValue(ForeignTableKey);
								ITable cdefTable = (ITable)(ServerApplication.NewComponent(TableMoniker, null, CurrentUser));
								cdefTable.Key = tableKey;

								result = cdefTable.LoadByKey();

								if (result.IsSuccess)
								{
									box.Title = "Code Definition Link added to table " + col.Table.CommonID;
									text = "<UL><LI><B>Column Name: </B> {0}</LI> <br> <LI><B>Common Name: </B> {1}</LI> <br> " +
										"<LI> <B> Linked Code Table Family: </B> {2} </LI> <br> <LI> <B> Linked Code Table Name: </B> {3} </LI> </UL>";
									text = string.Format(text, col.Name, col.CommonID, cdefTable.ProductFamily.Name, cdefTable.CommonID);
									box.Inner = text;
								}
								else
								{
									result += new Result(510023L, ResultSeverity.Severe, "Unable to load the code definition table.");
								}
							}
							else
							{
								result += new Result(510024L, ResultSeverity.Severe, "Unable to find the code definition table key.");
							}
							break;
						case WizColumnType.Enumeration:
							if (GetStateValue(EnumStateKey) != null)
							{
								int groupKey = (int)GetStateValue(EnumStateKey);
								IEnumerationGrouping group = (IEnumerationGrouping)(ServerApplication.NewComponent(EnumCollMoniker, null, CurrentUser));
								group.Key = groupKey;

								result = group.LoadByKey();

								if (result.IsSuccess)
								{							
									box.Title = "Enumeration Collection link added to table " + col.Table.CommonID;
									text = "<UL><LI><B>Column Name: </B> {0}</LI> <br> <LI><B>Common Name: </B> {1}</LI> <br> " + 
										"<LI> <B> Column Description: </B> {2} </LI> <br> <LI> <B> Enumeration Collection: </B> {3} </LI> </UL>";
									text = string.Format(text, col.Name, col.CommonID, col.Description, group.CommonID);
									box.Inner = text;
								}
								else
								{
									result = new Result(510025L, ResultSeverity.Severe, "Unable to load the enumeration collection.");
								}
							}
							else
							{
								result += new Result(510026L, ResultSeverity.Severe, "Unable to find the enumeration collection key.");
							}
							break;
					}
					
				}
				else
				{
					result = new Result(510016L, ResultSeverity.Severe, "Unable to find the column for summary box information.");
				}
			}
			else
			{
				result = new Result(510027L, ResultSeverity.Severe, "Unable to find the summary box for column display information.");
			}

			return result;
		}

		/// <summary>
		/// Add a foreign key link column.
		/// </summary>
		/// <returns></returns>
		private Result AddForeignKeyLinkColumn(int fkTableKey)
		{
			
			Result result = Result.Success;

			IColumn col = (IColumn)CompList.GetByID(ColumnCompId);

			if (col != null)
			{
				ITable fkTable = (ITable)(ServerApplication.NewComponent(TableMoniker, null, CurrentUser));
				fkTable.Key = fkTableKey;

				result = fkTable.LoadByKey();

				if (result.IsSuccess)
				{
					//first grab the parent table to start the column add 
					ITable hostTable = (ITable) CompList.GetByID(TableCompId);

					result = CurrentUser.GetProvider().BeginTransaction();

					if (result.IsSuccess)
					{
						try
						{
							//WE EITHER ADD TO THE HOST TABLE OR THE FKTABLE DEPENDING ON CARDINALITY SETTING!
							
							string productFamilyName = "";
							string tableName = "";
							ArrayList addedColumns = null;
							IConstraint constraint = null;
							ArrayList addedLinks = null;

							// If 1-Many we add the reference to the new table which refers to the key on the host table
							// If 1-1 or Many-1 we add the reference to the host table, which refers to the key on the new table
							if (GetStateValue(Cardinality).ToString().ToUpper() == "ONE")
							{								
								//Forming a many-to-one relationship by adding a reference to the target table to the host table
								productFamilyName = fkTable.ProductFamily.Name;
								tableName = fkTable.CommonID;
								// Cardinality "ONE" puts the new reference column on the host
								// table, pointing at the selected table's key; the constraint is
								// then bound to the host table, and every added column link is
								// pointed at it before the host table update.
								result = hostTable.AddFullForeignKeyReference( productFamilyName, tableName, ref addedColumns, ref constraint, ref addedLinks, col.CommonID );

								if (result.IsSuccess)
								{
									constraint.Table = hostTable ; 
									result = constraint.Add();
									if (result.IsSuccess)
									{
										foreach(IColumnConstraintLink colConLink in addedLinks)
										{
											colConLink.Constraint = constraint ;
										}
									}

									if (col.Description.Trim().Length > 0)
										((IColumn)addedColumns[0]).Description = col.Description;
									((IColumn)addedColumns[0]).IsRequired = col.IsRequired;

									hostTable.ProcessCollectionsRecursively = true;
									if (result.IsSuccess)
										result = hostTable.Update();
									if (result.IsSuccess)
									{
										if (CompList.GetByID(ColumnCompId) != null)
											CompList.RemoveByID(ColumnCompId);

										// The wizard's column component is replaced with the
										// column that was actually created, so the summary page
										// shows the generated column and not the wizard's draft.
										AddComponent((IComponent)addedColumns[0], ColumnCompId);
									}
									
								}
							}
							else if (GetStateValue(Cardinality).ToString().ToUpper() == "MANY")
							{								
								//Forming a one-to-many relationship by adding a reference from the target table to the host table
								productFamilyName = hostTable.ProductFamily.Name;
								tableName = hostTable.CommonID;
								// Cardinality "MANY" reverses the direction: the reference column
								// is added to the selected table and points back at the host
								// table. So after this branch the component stored under
								// ColumnCompId belongs to the selected table, not the host table.
								result = fkTable.AddFullForeignKeyReference( productFamilyName, tableName, ref addedColumns, ref constraint, ref addedLinks, col.CommonID);
							
								if (result.IsSuccess)
								{
									fkTable.ProcessCollectionsRecursively = true;
									constraint.CardinalityChild = CardinalityRelation.OneToMany ;
									constraint.IsCardinalityUsedByTheApplication = true ;
									constraint.Table = fkTable ; 
									// Deleting a host row cascades to its child rows in the
									// selected table, and the application reads the OneToMany
									// cardinality from this constraint.
									constraint.DeleteRule = DeleteRule.Cascade ;
									result = constraint.Add();
									if (result.IsSuccess)
									{
										foreach(IColumnConstraintLink colConLink in addedLinks)
										{
											colConLink.Constraint = constraint ;
										}
									}
									
									if (col.Description.Trim().Length > 0)
										((IColumn)addedColumns[0]).Description = col.Description;
									((IColumn)addedColumns[0]).IsRequired = col.IsRequired; 

									fkTable.ProcessCollectionsRecursively = true;
									if (result.IsSuccess)
										result = fkTable.Update();
									if (result.IsSuccess)
									{
										if (CompList.GetByID(ColumnCompId) != null)
											CompList.RemoveByID(ColumnCompId);

										AddComponent((IComponent)addedColumns[0], ColumnCompId);
									}
								}
							}

							// One commit or rollback covers the constraint, the link columns and
							// the table update. A cardinality other than "ONE" or "MANY" changes
							// nothing and commits an empty transaction.
							if (result.IsSuccess)
							{
								result = CurrentUser.GetProvider().Commit();
							}
							else
							{
								result += CurrentUser.GetProvider().Rollback();
							}
						}
						catch (Exception ex)
						{
							result = new Result(510021L, ResultSeverity.Severe, "Error occurred while attempting to add the foreign key link column.", ex);
							result += CurrentUser.GetProvider().Rollback();
						}
					}
				}
				else
				{
					result = new Result(510022L, ResultSeverity.Severe, "Unable to find the code table from link creation.");
				}
			}

			return result;
		}

		/// <summary>
		/// Add a code link column
		/// </summary>
		/// <returns></returns>
		private Result AddCodeLinkColumn(int codeDefKey, string commonId)
		{
			Result result = Result.Success;

			IColumn col = (IColumn)CompList.GetByID(ColumnCompId);

			if (col != null)
			{
				ITable cdefTable = (ITable)(ServerApplication.NewComponent(TableMoniker, null, CurrentUser));
				cdefTable.Key = codeDefKey;

				result = cdefTable.LoadByKey();

				if (result.IsSuccess)
				{
					result = CurrentUser.GetProvider().BeginTransaction();

					if (result.IsSuccess)
					{
						try
						{
							string productFamilyName = cdefTable.ProductFamily.Name;
							string tableName = cdefTable.CommonID;
							ArrayList addedColumns = null;
							IConstraint constraint = null;
							ArrayList addedLinks = null;

							ITable hostTable = (ITable)CompList.GetByID(TableCompId);	

							result = hostTable.AddFullForeignKeyReference(productFamilyName, tableName, ref addedColumns, ref constraint, ref addedLinks, col.CommonID );
							
							if (result.IsSuccess)
							{
								constraint.Table = hostTable;
								result = constraint.Add();
								if (result.IsSuccess)
								{
									foreach (IColumnConstraintLink colCons in addedLinks)
									{
										colCons.Constraint = constraint ;
									}
									if (col.Description.Trim().Length > 0)
										((IColumn)addedColumns[0]).Description = col.Description;
									((IColumn)addedColumns[0]).IsRequired = col.IsRequired; 

									hostTable.ProcessCollectionsRecursively = true;
									result = hostTable.Update();
									if (result.IsSuccess)
									{
										if (CompList.GetByID(ColumnCompId) != null)
											CompList.RemoveByID(ColumnCompId);

										AddComponent((IComponent)addedColumns[0], ColumnCompId);
									}

								}
							}

							if (result.IsSuccess)
							{
								result = CurrentUser.GetProvider().Commit();
							}
							else
							{
								result += CurrentUser.GetProvider().Rollback();
							}
						}
						catch (Exception ex)
						{

							result = new Result(510028L, ResultSeverity.Severe, "Error occurred while attempting to add the code definition link column.", ex);
							result += CurrentUser.GetProvider().Rollback();
						}
					}
				}
				else
				{
					result = new Result(510022L, ResultSeverity.Severe, "Unable to find the code table from link creation.");
				}
			}

			return result;
		}

		/// <summary>
		/// Load the enumeration tree.
		/// </summary>
		/// <returns></returns>
		private Result LoadEnumerationApplet()
		{
			Result result = Result.Success;

			VisualDelegate vd = FindChild(EnumerationManagerAppletMoniker);

			if (vd == null)
			{
				result = this.AddChildApplet(EnumerationManagerAppletMoniker);
				vd = FindChild(EnumerationManagerAppletMoniker);
			}

			if (result.IsSuccess)
			{
				if (vd != null)
				{
					result = CallChildApplet(vd, "ShowAppletView");
				}
				else
				{
					result = new Result(510030L, ResultSeverity.Severe, "Unable to load the enumeration collection applet.");
				}
			}

			return result;
		}

		/// <summary>
		/// Load the edit column wizard with the column information.
		/// </summary>
		/// <returns></returns>
		private Result LoadColumnEditDataType()
		{
			Result result = Result.Success;

			IColumn col = CompList.GetByID(ColumnCompId) as IColumn;

			if (col != null)
			{
				switch (col.SqlType)
				{
						//----------Currency, Double, Float, Real, Smallmoney are SQlServer data types----
					case SqlDatabaseType.Double:
					case SqlDatabaseType.Float:
					case SqlDatabaseType.Real:
					case SqlDatabaseType.SmallMoney:
					case SqlDatabaseType.DateTime:
					case SqlDatabaseType.None:
						break;
					case SqlDatabaseType.Currency:
						result = SwapExtraInfo("", "DataTypeInfoDefault.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.Currency);
						break;
					case SqlDatabaseType.Decimal:
						result = SwapExtraInfo("", "DataTypeInfoDecimal.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.Numeric);
						break;
					case SqlDatabaseType.Float8:
						result = SwapExtraInfo("", "DataTypeInfoDefault.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.Numeric);
						break;
					case SqlDatabaseType.Long:
					case SqlDatabaseType.Integer:
						result = SwapExtraInfo("", "DataTypeInfoDefault.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.Integer);
						break;
					case SqlDatabaseType.LongVarBin:
						result = SwapExtraInfo("", "DataTypeInfoDefault.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.None);
						break;
					case SqlDatabaseType.LongVarCharSrch:
						result = SwapExtraInfo("", "DataTypeInfoDefault.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.None);
						break;
					case SqlDatabaseType.VarChar:
						result = SwapExtraInfo("", "DataTypeInfoVarChar.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.None);
						break;
					case SqlDatabaseType.Short:
						result = SwapExtraInfo("", "DataTypeInfoDefault.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.Integer);
						break;
					case SqlDatabaseType.Timestamp:
						result = SwapExtraInfo("", "DataTypeInfoDefault.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.Time, true);
						break;
					case SqlDatabaseType.VarCharSrch:
						result = SwapExtraInfo("", "DataTypeInfoVarChar.ascx", Welririx.UI.Web.Controls.EditBox.TextFormats.None);
						break;
				}



			}
			else
			{
				result = new Result(510022L, ResultSeverity.Severe, "Unable to find the column for datatype information.");
			}

			if (result.IsSuccess)
			{
				//Now call ToWindow objects to render
				result = this.ToWindowObjects(this.VContext.Page.Form);
			}
			return result;
		}

		#endregion
		#region Constants
		private const string TableMoniker = "Welririx.MetaData.Table";
		private const string ColumnMoniker = "Welririx.MetaData.Column";
		private const string EnumCollMoniker = "Welririx.MetaData.EnumerationGrouping";
		private const string EnumerationGroupingsRootNodeID = "EnumerationGroupingsRoot";
		private const string TableKey = "TableKey";
		private const string ColumnKey = "ColumnKey";
		private const string ModalVal = "ModalVal";
		private const string EnumStateKey = "EnumerationGroupingKey";
		private const string ColumnType = "ColumnTypeValue";
		private const string ForeignTableKey = "ForeignTableKeyValue";
		private const string TableCompId = "Table";
		private const string ColumnCompId = "Column";
		private const string EnumerationManagerAppletMoniker = "Welririx.MetaData.EnumerationManagerApplet";
		private const string EnumerationManagerTreeID = "EnumerationManagerTree";
		private const string ProductFamiliesRootNodeText_Welririx = "Vendor Product Families";
		private const string ProductFamiliesRootNodeText_Agency = "Enhancement Product Families";
		private const string ProductFamilyNodePrefix = "Family_";
		private const string TableTreeID = "TableTree";
		private const string ProductFamiliesRootNodeID_Welririx = "ProductFamiliesRootNodeWelririx";
		private const string ProductFamiliesRootNodeID_Agency = "ProductFamiliesRootNodeAgency";
		private const string TableNodePrefix = "Table_";
		private const string Cardinality = "CardinalityVal";
		private const string DefaultPrecision = "38"; //this is longest precision from all the databases
		#endregion
	}
}
