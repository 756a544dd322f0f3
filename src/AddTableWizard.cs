/*
 * Drives a multi-page web wizard that creates a metadata table, either a business object or a code
 * definition, and can link it by foreign key to a parent table. A single Table component holds
 * what the pages fill in and what every handler reads. SetDefaultValues creates it once and keeps
 * it in the component list under the "Table" ID. Wizard state lives in applet state values until
 * CleanUpStateSettings clears them: the linked moniker, the chosen cardinality, the saved key and
 * the parts of the linked table's name. OnNextClicked validates the product family and table name,
 * then routes to the cardinality prompt, to the code access page, or straight to
 * AddAndDeployTable. AddAndDeployTable adds the table and its columns in one provider transaction,
 * deploys code tables, and opens the content applet, whose close returns the new table key.
 */
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Business.Collections;
using Welririx.Core.Data.Paging;
using Welririx.Core.Database;
using Welririx.Core.Restrictions;
using System;
using System.Collections;
using System.Web;
using System.Web.UI;

namespace Welririx.MetaData.MetaDataWizards
{
    /// <summary>
    /// Wizard that adds a new table to a product family.
    /// </summary>
    public class AddTableWizard : ChildVisualApplet
    {
        // Constants
        private const string TableMoniker = "Welririx.MetaData.Table";
        private const string ColumnMoniker = "Welririx.MetaData.Column";

        // Constants
        private const string TableCompId = "Table";
        /// <summary>
        /// State key under which AddAndDeployTable stores the new table's primary key once every
        /// add and deploy step has succeeded.
        /// </summary>
        private const string TableKey = "TableKey";
        /// <summary>
        /// State key holding the linked parent table's moniker in Owner.Family.Table form. Its
        /// presence makes OnNextClicked route to the cardinality prompt and makes AddTable add
        /// foreign key columns.
        /// </summary>
        private const string LinkedMon = "LinkedMoniker";
        /// <summary>
        /// State key holding the chosen cardinality radio value. A stored MANY, in any case, marks
        /// a many-child foreign key; any other stored value adds a unique key as well.
        /// </summary>
        private const string Cardinality = "CardinalityVal";

        /// <summary>
        /// Stores the original destination owner while user creates a new product family dbo
        /// </summary>
        public string OriOwner
        {
            // Kept in applet state rather than a field, so the owner part of the linked moniker
            // persists across the wizard's page requests. The conflict check and
            // OnRadioCardinalityChanged read it back.
            get { return (string)this.GetStateValue("OriOwner"); }
            set { this.SaveStateValue("OriOwner", value); }
        }
        /// <summary>
        /// Stores the original destination product family while user creates a new product family dbo
        /// </summary>
        public string OriProdFamily
        {
            // Family part of the linked moniker, kept in applet state. It is used to load the
            // linked table and to restore the family box on the cardinality prompt.
            get { return (string)this.GetStateValue("OriProdFamily"); }
            set { this.SaveStateValue("OriProdFamily", value); }
        }
        /// <summary>
        /// Stores the original destination table name while user creates a new product family dbo
        /// </summary>
        public string OriTableName
        {
            // Table part of the linked moniker, kept in applet state. It is used to load the
            // linked table and to restore the name box on the cardinality prompt.
            get { return (string)this.GetStateValue("OriTableName"); }
            set { this.SaveStateValue("OriTableName", value); }
        }

        public AddTableWizard() {}

        public override Result InitView()
        {
            // The no-argument entry point always opens the business object variant.
            return InitView(false);
        }

        /// <summary>
        ///  This is needed because MenuItemCommand only allows NO args
        /// </summary>
        public Result InitView(bool IsCodeDefinition)
        {
            Result status = Result.Success;

            // The Table component must already be in the component list, which SetDefaultValues
            // ensures. Otherwise an error result is returned and no window opens.
            if (CompList.GetByID(TableCompId) != null)
            {
                ITable table = (ITable) CompList.GetByID(TableCompId);

                if ( IsCodeDefinition )
                {
                    // Code definitions are marked to have a null record and business objects are
                    // not. The type set here is what later steps branch on, such as routing to the
                    // code access page and deploying in AddAndDeployTable.
                    table.Type = TableType.CodeDefinition;
                    table.HasANullRec = true;
                    // Each variant opens its own intro page in a modal window, with its own size
                    // and title.
                    status = OpenModalWindow(PagePath + "/TableCodeWizardIntro.aspx", 715, 436, "Create Code Definition Wizard");
                }
                else
                {
                    table.Type = TableType.BusinessObject;
                    table.HasANullRec = false;
                    status = OpenModalWindow(PagePath + "/TableWizardIntro.aspx", 800, 536, "Create Business Object Wizard");
                }
            }
            else
            {
                status = new Result( MetaDataConstants.GeneralMetaDataErrors.TableComponentLoadFailed, ResultSeverity.Error, "Unable to find table business object in component list" );
            }
            return status;
        }

        public Result InitView(string LinkTableMoniker)
        {
            return InitView(LinkTableMoniker, false);
        }
        
        /// <summary>
        /// This view init is for creation of links
        /// </summary>
        public Result InitView(string LinkTableMoniker, bool IsCodeDefinition)
        {
            // The moniker is saved first, so OnNextClicked later sends the user to the cardinality
            // prompt. Its owner, family and component parts are also stored separately, so
            // OnRadioCardinalityChanged can restore them and the key conflict check can load the
            // linked table.
            this.SaveStateValue(LinkedMon, LinkTableMoniker);
            this.OriOwner = Welririx.Core.Business.Moniker.GetAgencyName(LinkTableMoniker);
            this.OriProdFamily = Welririx.Core.Business.Moniker.GetFamilyName(LinkTableMoniker);
            this.OriTableName = Welririx.Core.Business.Moniker.GetCompName(LinkTableMoniker);
            return InitView(IsCodeDefinition);
        }

        protected override Result InitialLoad()
        {
            Result status = Result.Success;

            // The current page is recognised by searching the upper-cased raw URL for its file
            // name. The match therefore ignores case and any path or query string around the name.
            if (VContext.Page.Request.RawUrl . ToUpper ( ) . IndexOf ( "TABLEADDEDSUMMARY.ASPX" ) != -1)
            {
                status = SetSummaryBoxes();
            }
            else if (VContext.Page.Request.RawUrl . ToUpper ( ) . IndexOf ( "CARDINALITYTABLEPROMPT.ASPX" ) != -1)
            {
                // Nothing on the cardinality prompt is filled in when no link moniker is stored.
                string LinkedKey = GetStateValue(LinkedMon) as string;
                if (LinkedKey != null)
                {
                    status = SetControlValue("ebProdData", Welririx.Core.Business.Moniker.GetFamilyName(LinkedKey));
                    status += SetControlValue("ebName", Welririx.Core.Business.Moniker.GetCompName(LinkedKey));

                    RadioButtonArray mCardinality = this.FindControl("rbaCardinality") as RadioButtonArray;
                    if (mCardinality != null)
                    {
                        ITable childTable = this.CompList.GetByID(AddTableWizard.TableCompId) as ITable;
                        if (childTable != null)
                        {
                            // Placeholders in the first two choice texts get the parent name from
                            // the moniker and the new table's common ID. With parent ORDERS and
                            // child OrderLine, "%Parent% has %Child%" becomes "ORDERS has
                            // OrderLine".
                            mCardinality.Choices[0].DisplayText = mCardinality.Choices[0].DisplayText.Replace("%Parent%", Welririx.Core.Business.Moniker.GetCompName(LinkedKey));
                            mCardinality.Choices[0].DisplayText = mCardinality.Choices[0].DisplayText.Replace("%Child%", childTable.CommonID);
                            mCardinality.Choices[1].DisplayText = mCardinality.Choices[1].DisplayText.Replace("%Parent%", Welririx.Core.Business.Moniker.GetCompName(LinkedKey));
                            mCardinality.Choices[1].DisplayText = mCardinality.Choices[1].DisplayText.Replace("%Child%", childTable.CommonID);
                        }

                        // Restores the choice saved by OnPreviousCardClicked or
                        // OnRadioCardinalityChanged when the user returns to this page.
                        if (GetStateValue(Cardinality) != null)
                        {
                            string c = GetStateValue(Cardinality).ToString();
                            mCardinality.Value = c;
                        }
                    }
                }
            }

            // The base load runs only if the page-specific setup succeeded; otherwise the failing
            // status is returned as is.
            if (status.IsSuccess)
            {
                status = base.InitialLoad();
            }
            return status;
        }

        protected override Result SetDefaultValues()
        {
            Result status = Result.Success;
            // Base defaults run first. The Table component is created only when it is absent, so
            // later requests keep the values the user has already entered.
            status = base.SetDefaultValues();

            // Set the components default values if they are not yet located in the component list
            if (status.IsSuccess && CompList.GetByID(TableCompId) == null)
            {
                ITable table = (ITable)ServerApplication.NewComponent(AddTableWizard.TableMoniker, null,this.CurrentUser);
                AddComponent(table, TableCompId);
            }
            return status;
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Clears every state key this class writes, so a later run of the wizard does not
            // inherit a link, cardinality, key or original-table detail from this one.
            this.ClearStateValue(LinkedMon);
            this.ClearStateValue(Cardinality);  
            this.ClearStateValue(TableKey);
            this.ClearStateValue("OriOwner");
            this.ClearStateValue("OriProdFamily");
            this.ClearStateValue("OriTableName");  
        }

        /// <summary>
        /// Builds the primary key column name the new table would get. It reports a conflict if the
        /// linked original table, found through OriOwner, OriProdFamily and OriTableName, already
        /// has a column with that name, compared case-insensitively. keyConflicts stays false when
        /// that family or table does not load.
        /// </summary>
        public Result CheckForPrimaryKeyAndForeignKeyCommonIDConflicts(ITable table, out bool keyConflicts)
        {
            Result status = Result.Success;
            keyConflicts = false;

            string primaryKeyCommonId;

            // Get the primary key column name
            if ( table.CommonID.Length > 30 - "Key".Length )
            {
                // Names longer than 27 characters are cut so the result stays within 30
                // characters. A 35-character common ID keeps its first 26 characters and gains
                // "Key", giving 29.
                primaryKeyCommonId =
                    table.CommonID.Substring(0, 30 - "Key".Length - 1) +
                    "Key";
            }
            else
            {
                // Shorter names simply gain the suffix, so common ID Order gives OrderKey.
                primaryKeyCommonId = table.CommonID + "Key";
            }

            // Create a copy of the original table
            ITable originalTable = (ITable) ServerApplication.NewComponent(AddTableWizard.TableMoniker, null, this.CurrentUser);
            // A fresh component gets the linked table's identity from state. Its product family
            // must load before the table itself can be loaded by ID.
            originalTable.CommonID = this.OriTableName;
            originalTable.ProductFamily.Name = this.OriProdFamily;
            originalTable.ProductFamily.Owner = this.OriOwner;

            // Load the original table
            status = originalTable.ProductFamily.LoadByID();
            if (status.IsSuccess && !status.IsNoDataFound)
            {
                status = originalTable.LoadByID();
                if (status.IsSuccess && !status.IsNoDataFound)
                {
                    // Find the primary key column of the original table
                    foreach (IColumn col in originalTable.Columns)
                    {
                        // Null entries are skipped, and the loop stops at the first match because
                        // one match is enough to report a conflict.
                        if (col != null && primaryKeyCommonId.ToUpper() == col.CommonID.ToUpper())
                        {
                            keyConflicts = true;
                            break;
                        }
                    }
                }
            }

            // The load status is returned along with the flag, so the caller sees a failed load
            // even when no conflict was found.
            return status;
        }

        public Result OnNextClicked()
        {
            Result status = Result.Success;
            
            // Get the "Table" component and perform some initial checks
            ITable table = this.CompList.GetByID(AddTableWizard.TableCompId) as ITable;
            if ( table != null )
            {
                // ValidateProductFamily signals every rejection by returning NoDataFound after it
                // has shown its own message or prompt. This test therefore stops processing
                // without adding another message.
                status = ValidateProductFamily(table);
                if ( status.IsSuccess && !status.IsNoDataFound )
                {
                    // Validate entered table common id
                    if ( table.CommonID.IndexOf(' ') == -1 )
                    {
                        bool keyConflicts;
                        // Runs before the reserved-word and existence checks. A failed status
                        // without a conflict falls past both branches below without a message and
                        // is returned.
                        status = CheckForPrimaryKeyAndForeignKeyCommonIDConflicts(table, out keyConflicts);
                        if (status.IsSuccess && !keyConflicts)
                        {
                            // A name that is a database reserved word is rejected before any
                            // lookup.
                            bool isOracleReservedWord = MetaDataApplet.IsReservedWord(table.CommonID);

                            if ( !isOracleReservedWord )
                            {
                                // Convert spaces to underscores
                                table.CommonID = table.CommonID.Replace(' ', '_');

                                // Upper case the table name for consistency
                                table.Name = table.CommonID.ToUpper();

                                // Load the table for further validation
                                ITable existingTable = (ITable) ServerApplication.NewComponent(AddTableWizard.TableMoniker, null, this.CurrentUser);
                                // The probe component carries the new name and the family key
                                // loaded during validation, so LoadByID finds a table only if this
                                // name already exists in the chosen family.
                                existingTable.CommonID = table.CommonID;
                                existingTable.Name = table.Name;
                                existingTable.ProductFamily.Name = table.ProductFamily.Name;
                                existingTable.ProductFamily.ProductFamilyKey = table.ProductFamily.ProductFamilyKey;

                                // Check if the table name already exists
                                status = existingTable.LoadByID();
                                // NoDataFound is the wanted outcome here, because it means the
                                // name is free.
                                if (status.IsNoDataFound)
                                {
                                    // Periods are checked after the existence lookup, on the
                                    // upper-cased Name.
                                    if (table.Name.IndexOf(".") != -1)
                                    {
                                        status = OpenMessageBox("Period characters \".\" are not allowed in business object names.");
                                    }
                                    else
                                    {
                                        // Validate
                                        string LinkedKey = GetStateValue(LinkedMon) as string;
                                        // Routing order: a stored link moniker comes first, then
                                        // the code definition type. Only an unlinked business
                                        // object is added and deployed immediately.
                                        if (LinkedKey != null && LinkedKey.Length > 0)
                                        {
                                            status = SetViewPage(PagePath + "/CardinalityTablePrompt.aspx");
                                        }
                                        else if ( table.Type == TableType.CodeDefinition )
                                        {
                                            status = SetViewPage(PagePath + "/CodeTableAccess.aspx");
                                        }
                                        else
                                        {
                                            status = AddAndDeployTable(table);
                                        }   
                                    }
                                }
                                else if (status.IsSuccess) // the table already exists
                                {
                                    status = OpenMessageBox("This table name already exists for this product family.");
                                }
                            }
                            else
                            {
                                // Reserved words are reported against the name field, not in a
                                // message box.
                                status = SetValidationMessage("ebName", "No database reserved words allowed.");
                            }
                        }
                        else if (keyConflicts)
                        {
                            // Reached only when the status is successful but a conflict was found.
                            status = OpenMessageBox("The table's primary key common name will conflict with it's foriegn key common name. Pick a different common name for this table.");
                        }
                    }
                    else
                    {
                        // Spaces in the common ID are rejected against the name field before any
                        // other name check.
                        status = SetValidationMessage("ebName", "No spaces allowed.");
                    }
                }
            }
            else
            {
                status = new Result( MetaDataConstants.GeneralMetaDataErrors.TableComponentLoadFailed, ResultSeverity.Error, "Unable to find table business object during next button process." );
            }
            return status;
        }
        /// <summary>
        /// The Schema Manager Button was Clicked
        /// </summary>
        public Result OnSchemaManagerClick()
        {
            // Opens the schema manager applet with false as its only argument and no close
            // callback.
            return CallChildApplet("Welririx.MetaData.MetaDataApplet", 
                null, 
                new Object[]{false});
        }

        /// <summary>
        /// The Create Code Definition Wizard Button was clicked
        /// </summary>
        public Result OnCreateCodeDefinitionClick()
        {
            Result status = Result.Success;

            // Starts another run of this same wizard with true as its only argument and no close
            // callback.
            status = CallChildApplet("Welririx.MetaData.MetaDataWizards.AddTableWizard", 
                null, 
                new Object[]{true});

            return status;
        }

        public Result OnCancelProdFamClick()
        {
            Result status = Result.Success;
            // Closes the product family prompt without saving anything.
            status = this.CloseWindow();
            return status;
        }

        /// <summary>
        /// Since ProdFam is a sub process, it was not receiving the Add()
        /// the user is expecting us to perform for him.
        /// </summary>
        public Result OnSaveProdFamClick()
        {
            Result status = Result.Success;

            // Get the "Table" component and perform some initial checks
            ITable table = this.CompList.GetByID(AddTableWizard.TableCompId) as ITable;
            if ( table != null )
            {
                // Now save
                table.ProductFamily.BeginTransaction();

                try
                {
                    // Only use IsEnhancementFamily for enhancement databases.
                    if ( ServerApplication.AgencyName.ToUpper() != "WELRIRIX" )
                    {
                        table.ProductFamily.IsEnhancementFamily = true;
                    }

                    // The owner is set to the running agency here, whatever was entered before.
                    table.ProductFamily.Owner = ServerApplication.AgencyName;
                
                    status = table.ProductFamily.Add();
                    if (status.IsSuccess)
                    {
                        status = table.ProductFamily.CommitTransaction();
                        if (status.IsSuccess)
                        {
                            // Only after a successful commit does the modal prompt close, with
                            // OnNextClicked passed as its argument.
                            status = CloseModalView("OnNextClicked");
                        }
                    }
                    else
                    {
                        // The rollback result is appended, so the add failure and any rollback
                        // failure are both reported.
                        status += table.ProductFamily.RollBackTransaction();
                    }
                }
                catch (Exception e)
                {
                    // An exception replaces the status with a product family error that carries
                    // the exception. The rollback's own result is not kept.
                    status = new Result( MetaDataConstants.GeneralMetaDataErrors.ProductFamilyLoadFailed, ResultSeverity.Error, "Error occurred while attempting to add the new product family.", e);
                    table.ProductFamily.RollBackTransaction();
                }
            }
            else
            {
                status = new Result( MetaDataConstants.GeneralMetaDataErrors.TableComponentLoadFailed, ResultSeverity.Error, "Unable to find table business object during add product family process." );
            }
            return status;
        }

        public Result OnLinkedTablePopup()
        {
            Result status = Result.Success;

            // The selector's close is handled by OnSelectLinkedTableClosed.
            status = CallChildApplet("Welririx.MetaData.TableSelectorApplet", new EventDelegate(this.OnSelectLinkedTableClosed));
            return status;
        }

        public Result OnSelectLinkedTableClosed(params object[] vals)
        {
            Result status = Result.Success;
            // The first callback value is cast to int and used as the selected table's primary
            // key.
            int tablekey = (int)vals[0];
            ITable table = (ITable)NewComponent(AddTableWizard.TableMoniker);

            if (table != null)
            {
                table.PrimaryKey = tablekey;
                status = table.LoadByKey();
                if (status.IsSuccess && !status.IsNoDataFound)
                {
                    // The moniker is rebuilt from the loaded table as Owner.Family.Name. This is
                    // the form the Moniker helpers split in InitialLoad and AddForeignKeyColumns.
                    // If the table does not load, no moniker is stored and the page stays put.
                    this.SaveStateValue(LinkedMon, table.ProductFamily.Owner + "." + table.ProductFamily.Name + "." + table.Name);
                    status = SetViewPage(PagePath + "/CardinalityTablePrompt.aspx");
                }
            }
            return status;
        }

        public Result OnRadioCardinalityChanged()
        {
            Result status = Result.Success;

            // A null value leaves the stored cardinality as it was.
            string c = (string)GetControlValue("rbaCardinality");
            if (c != null)
            {
                this.SaveStateValue(Cardinality, c);
            }

            // Default FK to the original child table details if radio
            // is no longer a "many" cardinality.
            if (c != "Many")
            {
                // Any value other than Many, including null, resets the link to the original table
                // from the three Ori properties and shows that family and name. With Many,
                // whatever link is stored stays in place.
                this.SaveStateValue(LinkedMon, OriOwner + "." + OriProdFamily + "." + OriTableName);
                status = SetControlValue("ebProdData", OriProdFamily);
                status += SetControlValue("ebName", OriTableName);
            }
            
            return status;
        }

        public Result OnCreateATableClicked()
        {
            Result status = Result.Success;

            // Starts a nested business object run of this wizard. Its close goes to
            // AddTableClosed.
            status = CallChildApplet("Welririx.MetaData.MetaDataWizards.AddTableWizard", new EventDelegate(this.AddTableClosed), new Object[]{false});

            return status;
        }

        public Result AddTableClosed(params object[] vals)
        {
            // The values handed back from the nested run are not used; success is always returned.
            Result status = Result.Success;
            return status;
        }

        public Result OnNextCardClicked()
        {
            Result status = Result.Success;

            // Nothing happens unless the radio array reports a value. The choice is stored before
            // the add so AddForeignKeyColumns can read it from state.
            string c = GetControlValue("rbaCardinality") as string;
            if (c != null)
            {
                this.SaveStateValue(Cardinality, c);
                ITable table = this.CompList.GetByID(AddTableWizard.TableCompId) as ITable;
                status = AddAndDeployTable(table);
            }
            return status;
        }

        public Result OnPreviousCardClicked()
        {
            Result status = Result.Success;

            string c = GetControlValue("rbaCardinality") as string;
            if (c != null)
            {
                // Saving the choice lets InitialLoad restore it if the user comes forward to this
                // page again.
                this.SaveStateValue(Cardinality, c);
                status = SetViewPage(PagePath + "/TableWizardIntro.aspx");
            }
            return status;
        }

        public Result OnPreviousCodeAccessClicked()
        {
            // Returns to the code definition intro page without validating or saving anything.
            return SetViewPage(PagePath + "/TableCodeWizardIntro.aspx");
        }

        public Result OnNextCodeAccessClicked()
        {
            Result status = Result.Success;

            // Get the "Table" component and perform some initial checks
            ITable table = this.CompList.GetByID(AddTableWizard.TableCompId) as ITable;
            if ( table != null )
            {
				// The table status follows the family: enhancement families give enhancement
				// tables, all others give custom tables.
				if (table.ProductFamily.IsEnhancementFamily)
					table.TableStatus = MetaDataTableStatus.Enhancement;
				else
					table.TableStatus = MetaDataTableStatus.Custom;

                // The access checkbox must exist, because its value is cast to bool after the
                // table has been added.
                if ( GetControlValue("cbAccess") == null )
                {
                    status = new Result( 510043, ResultSeverity.Error, "Unable to find the access control checkbox on the form." );
                }
                if (status.IsSuccess)
                {
                    // Add the code table in two phases, simplifies the process below
                    status = AddAndDeployTable(table);

                    // By this point AddAndDeployTable has already added the table, deployed it,
                    // generated code and called the content applet. The steps below adjust the
                    // saved table afterwards.
                    if (status.IsSuccess)
                    {
                        if ((bool)GetControlValue("cbAccess"))
                        {
                            // Access is registered under the running agency, the table's family
                            // and its common ID, and only when the box is ticked.
                            status = ServerApplication.AddCodeDefinitionTableAccessItem (
                                ServerApplication.AgencyName, 
                                table.ProductFamily.Name,
                                table.CommonID
                                );
                        }
                        if ( status.IsSuccess )
                        {
                            foreach (IColumn mcol in table.Columns)
                            {
                                if (mcol != null)
                                {
                                    // Columns without a common ID of their own are matched by
                                    // their domain's common ID.
                                    string commonid = mcol.CommonID;
                                    if (commonid == null || commonid.Length == 0)
                                        commonid = mcol.Domain.CommonID;
                                    
                                    // Search order, compared case-insensitively: CODE is first and
                                    // DESCRIPTION second for both showing and use. EFFECTIVEDATE
                                    // is third and EXPIREDATE fourth for showing only. Other
                                    // columns keep their values.
                                    if (commonid.ToUpper() == "CODE")
                                    {
                                        mcol.ShowSearchOrder = 1;
                                        mcol.UseSearchOrder = 1;
                                    }
                                    else if (commonid.ToUpper() == "DESCRIPTION")
                                    {
                                        mcol.ShowSearchOrder = 2;
                                        mcol.UseSearchOrder = 2;
                                    }
                                    else if (commonid.ToUpper() == "EFFECTIVEDATE")
                                    {
                                        mcol.ShowSearchOrder = 3;
                                    }
                                    else if (commonid.ToUpper() == "EXPIREDATE")
                                    {
                                        mcol.ShowSearchOrder = 4;
                                    }
                                }
                            }

                            table.ProcessCollectionsRecursively = true;

                            // The column changes are saved in a transaction on the table
                            // component. A failed begin or update leads to a rollback whose result
                            // is appended to the status.
                            status = table.BeginTransaction();

                            if ( status.IsSuccess )
                            {
                                status = table.Update();
                            }

                            if ( status.IsSuccess )
                            {
                                status = table.CommitTransaction();
                            }
                            else
                            {
                                status += table.RollBackTransaction();
                            }
                        }
                    }
                }
            }
            else
            {
                status = new Result( MetaDataConstants.GeneralMetaDataErrors.TableComponentLoadFailed, ResultSeverity.Error, "Unable to locate the required code definition component.");
            }
            return status;
        }

        public Result OnFinishSummaryClicked()
        {
            Result status = Result.Success;

            // Get the "Table" component and perform some initial checks
            ITable table = this.CompList.GetByID(AddTableWizard.TableCompId) as ITable;
            if ( table != null )
            {
                // The new table's key is the value handed back to whoever opened this modal
                // wizard.
                object[] vals = {table.Key};
                status = CloseModalView (vals);
            }
            else
            {
                status = new Result( MetaDataConstants.GeneralMetaDataErrors.TableComponentLoadFailed, ResultSeverity.Error, "Unable to find table business object during summary page Finish.");
            }

            return status;
        }

        public Result OnNextSummaryClicked()
        {
            Result status = Result.Success;

            // Get the "Table" component and perform some initial checks
            ITable table = this.CompList.GetByID(AddTableWizard.TableCompId) as ITable;
            if ( table != null )
            {
                // Opens the content applet with the new table's key and true.
                // OnContentAppletClosed handles its return.
                status = CallChildApplet("Welririx.MetaData.MetaDataWizards.TableContentApplet", 
                    new EventDelegate(this.OnContentAppletClosed), 
                    new Object[]{table.Key,true});
            }
            else
            {
                status = new Result( MetaDataConstants.GeneralMetaDataErrors.TableComponentLoadFailed, ResultSeverity.Error, "Unable to find table business object during summary page forward.");
            }

            return status;
        }

        public Result OnContentAppletClosed(params object[] vals)
        {
            Result status = Result.Success;

            // Get the "Table" component and perform some initial checks
            ITable table = this.CompList.GetByID(AddTableWizard.TableCompId) as ITable;
            if ( table != null )
            {
                // Closing from the content applet returns the same single table key that Finish
                // does on the summary page.
                object[] vals2 = {table.Key};
                status = CloseModalView (vals2);
            }
            else
            {
                status = new Result( MetaDataConstants.GeneralMetaDataErrors.TableComponentLoadFailed, ResultSeverity.Error, "Unable to find table business object during summary page Finish.");
            }

            return status;
        }

        /**********************************************
         *                 Private Methods            *
         **********************************************/

        #region Private Methods
        /// <summary>
        /// Ads and deploys a business object
        /// </summary>
        /// <param name="table"></param>
        private Result AddAndDeployTable(ITable table)
        {
            Result status = Result.Success;
            // AddTable commits the table and its columns before any deployment is attempted.
            status = AddTable(table);
            if (status.IsSuccess)
            {
                // Save the table key
                if ( table.Type == TableType.CodeDefinition )
                {
                    // Code definition tables are deployed, then code is generated for the table's
                    // own family. The generation result is combined with the deploy result through
                    // +=.
                    status = DeployCodeTable(table);
                    string createCodeFor = string.Empty;
                    ArrayList familyList = new ArrayList ( );
                    familyList . Add ( table . ProductFamily . Name );
                    status += MetaWizardUtils.GenerateCodeForTable(table, this.CurrentUser, out createCodeFor, familyList);
                }

                if ( status.IsSuccess )
                {
                    // The key is stored only when every step succeeded. The wizard then skips the
                    // summary page and goes straight to the content applet.
                    this.SaveStateValue(TableKey, (int)table.PrimaryKey);
                    
                    // Shortcut to the summary page
                    status = OnNextSummaryClicked();
                }
            }
            return status;
        }

        private Result ValidateProductFamily(ITable table)
        {
            Result status = Result.Success;

            // Checks run in order: spaces, then an empty name, then a leading digit, then a lookup.
            if ( table.ProductFamily.Name.IndexOf(' ') != -1 )
            {
                OpenMessageBox("Product family names cannot include spaces.");
                // NoDataFound is the stop signal OnNextClicked tests for. Each rejection here also
                // shows a message or opens a prompt.
                status = Result.NoDataFound;
            }
            else if ( table.ProductFamily.Name.Length == 0 )
            {
                OpenMessageBox("Product family names cannot be empty.");
                status = Result.NoDataFound;
            }
            else if ( char.IsNumber(table.ProductFamily.Name[0]) )
            {
                // The empty-name test above guarantees that Name[0] exists here.
                OpenMessageBox(LoadLocalString("CannotStartWithNumber"));
                status = Result.NoDataFound;
            }
            else
            {
                // Get the full product family with the moniker key also.
                if ( status.IsSuccess )
                {
                    // Loading fills in the family's key, which OnNextClicked copies into its
                    // existence probe.
                    status = table.ProductFamily.LoadByID();
                }

                // Sorry cannot find that Product family
                if ( status.IsNoDataFound )
                {
                    // Determine if IpsAgency.ProdFamily OR just ProdFamily entered.
                    // Determine if we have  a "." entered to denote
                    // create process not just unknown prod family error.
                    string prodFam = table.ProductFamily.Name;
                    // A dotted entry asks to create a family under an existing one. The text is
                    // split at the last period, so ABC.DEF.Sales gives agency part ABC.DEF and
                    // family part Sales.
                    if ( prodFam.IndexOf('.') != -1 )
                    {
                        string agencyName = prodFam.Substring(0,prodFam.LastIndexOf('.'));
                        string fn = prodFam.Substring(prodFam.LastIndexOf('.')+1);

                        IProductFamily prodfam = 
                            (IProductFamily) NewComponent ( "Welririx.MetaData.ProductFamily", CurrentUser.UserInfo);
                
                        if (prodfam != null)
                        {
                            prodfam.Name = agencyName;
                            // The agency part is looked up as a product family name. If it loads,
                            // the entry is rewritten from the loaded name and the new family
                            // prompt opens.
                            status = prodfam.LoadByID();
                            if (status.IsSuccess && !status.IsNoDataFound)
                            {
                                prodFam = table.ProductFamily.Name = prodfam.Name+ "." + fn;

                                OpenModalWindow(PagePath + "/TableProdFamilyPrompt.aspx?pname=" + prodFam, 436, 436, "New Product Family");
                                status = Result.NoDataFound;
                            }
                            else
                            {
                                // An unknown agency part only sets a validation message on the
                                // family field, and the status from the failed load is returned.
                                SetValidationMessage("ebProductFamily", agencyName + " is not a valid Product Family.");
                            }
                        }
                        else
                        {
                            OpenMessageBox("Cannot create instance of ProductFamily object");
                        }
                    }
                    else
                    {
                        // A plain unknown name opens the same new family prompt, with the name
                        // passed in the query string.
                        OpenModalWindow(PagePath + "/TableProdFamilyPrompt.aspx?pname=" + prodFam, 436, 436, "New Product Family");

                        status = Result.NoDataFound;
                    }
                }
                else // Sorry cannot create product family using the WELRIRIX agency name.
                    if (table.ProductFamily.Owner.ToUpper() == "WELRIRIX")
                {
                     
                    // Families that do load but are owned by WELRIRIX, in any case, are rejected.
                    OpenMessageBox("The product family you have chosen is already being used as an IPS system product family.");
                    status = Result.NoDataFound;
                }
            }
            return status;
        }

        private Result SetSummaryBoxes()
        {
            Result status = Result.Success;
            SubProcessBox processbox = FindControl("spbSummary") as SubProcessBox;
            if (processbox != null)
            {
                ITable table = this.CompList.GetByID(AddTableWizard.TableCompId) as ITable;
                if ( table != null )
                {
                    string boxText =  "<UL><LI><B>Product Family: </B> {0}</LI> <br> " +
                        "<LI><B>Table Name: </B> {1}</LI> <br>" +
                        " <LI> <B> Common Name: </B> {2} </LI> <br>"+
                        " <LI> <B> Table Type: </B> {3} </LI> </UL>";

                    // User-entered values are HTML-encoded before being placed in the markup. The
                    // type is an enum name and is inserted as is.
                    boxText = String.Format(
                        boxText,
                        HttpUtility.HtmlEncode(table.ProductFamily.Name),
                        HttpUtility.HtmlEncode(table.Name),
                        HttpUtility.HtmlEncode(table.CommonID),
                        table.Type.ToString() );

                    processbox.Inner = boxText;

                    // If this is a code table we don't need the Add Another Table button...
                    if ( table.Type == TableType.CodeDefinition )
                    {
                        SubProcessBox InstBox = FindControl("spbInstructions") as SubProcessBox;
                        if (InstBox != null)
                        {
                            // Code definition summaries drop the instructions box and the first
                            // navigation button of the Other type. The loop stops after one
                            // removal, so the collection is not enumerated further after it
                            // changes.
                            InstBox.Parent.Controls.Remove(InstBox);

                            NavigationBar NavBar = FindControl("NavigationBar1") as NavigationBar;
                            if (NavBar != null)
                            {
                                foreach (Button button in NavBar.Items)
                                    if (button.PredefinedType == Button.PredefinedButtons.Other)
                                    {
                                        NavBar.Items.Remove(button);
                                        break;
                                    }
                            }
                            else
                            {
                                // A missing navigation bar is reported only after the instructions
                                // box has already been removed.
                                status = new Result( 51002, ResultSeverity.Error, "Unable to find the navigation bar." );
                            }
                        }
                        else
                        {
                            status = new Result( 51003, ResultSeverity.Error, "Unable to find instructions display box");
                        }

                    }

                }
                else
                {
                    status = new Result( MetaDataConstants.GeneralMetaDataErrors.TableComponentLoadFailed, ResultSeverity.Error, "Unable to find table business object during summary box display.");
                }
            }
            else
            {
                // Without the summary box nothing on the page is changed and an error is returned.
                status = new Result( 51003, ResultSeverity.Error, "Unable to find summary display box");
            }

            return status;
        }
        
        private Result AddTable(ITable table)
        {
            Result status = Result.Success;
            // All of the table's inserts share one provider transaction. It is committed only when
            // every step succeeds.
            status = CurrentUser.GetProvider().BeginTransaction ( );
            if (status.IsSuccess)
            {
                try
                {
                    status = table.Add();
                    // Automatic paging of columns is turned off right after the add and before the
                    // required and foreign key columns are added.
                    table.Columns.AutoPage = false;
                    if (status.IsSuccess)
                    {
                        status = MetaDataUtils.AddRequiredColumns(table, CurrentUser);
                    }
                    if (status.IsSuccess)
                    {
                        status = AddForeignKeyColumns(table);
                    }
                    if (status.IsSuccess)
                    {
                        status = CurrentUser.GetProvider().Commit ( );
                    }
                    else
                    {
                        // On failure the rollback result is appended to the failing status.
                        status += CurrentUser.GetProvider().Rollback();
                    }
                }
                catch (Exception e)
                {
                    // On an exception the rollback result is discarded, and the status becomes a
                    // table error that carries the exception.
                    CurrentUser.GetProvider().Rollback();
                    status = new Result ( MetaDataConstants.GeneralMetaDataErrors.TableLoadFailed, ResultSeverity.Error, "Error occurred while creating the table.", e );
                }
            }
            return status;
        }

        /// <summary>
        /// Creates FK reference to the other table, which is the Linked Table
        /// </summary>
        /// <param name="table"></param>
        private Result AddForeignKeyColumns(ITable table)
        {
            Result status = Result.Success;
            string LinkedKey = GetStateValue(LinkedMon) as string;
            // Without a stored link moniker no foreign key is added and success is returned.
            if (LinkedKey != null && LinkedKey.Length > 0)
            {
                string srcFamily = Welririx.Core.Business.Moniker.GetFamilyName ( LinkedKey );
                // The parent family and table name come from the moniker. A name ending in
                // COLLECTION, in any case, loses those ten characters, so OrderCollection becomes
                // Order.
                string srcTableName = Welririx.Core.Business.Moniker.GetCompName ( LinkedKey );

                // Remove "Collection of childtable"
                if (srcTableName.ToUpper().EndsWith("COLLECTION"))
                    srcTableName = srcTableName.Remove(srcTableName.Length - 10, 10);

                ArrayList srcColumns = null;
                IConstraint FKConstraint=null;
                ArrayList FKLinks = null;
                
                IConstraint UKConstraint=null;
                ArrayList UKLinks=null;

                // The ref arguments come back holding the source columns, the foreign key
                // constraint and its column links.
                status = table.AddFullForeignKeyReference(srcFamily,srcTableName,ref srcColumns,ref FKConstraint, ref FKLinks);
                if (status.IsSuccess)
                {
                    table.ProcessCollectionsRecursively = true;

                    // Only a stored value of MANY, in any case, marks the child side as many and
                    // as used by the application.
                    if (GetStateValue(Cardinality) != null && 
                        GetStateValue(Cardinality).ToString().ToUpper() == "MANY")
                    {
						FKConstraint.CardinalityChild = CardinalityRelation.Many;
							FKConstraint.IsCardinalityUsedByTheApplication = true;
                    }

                    FKConstraint.Table = table;
                    // The constraint is assigned to the new table and set to cascade deletes.
                    FKConstraint.DeleteRule = DeleteRule.Cascades;

                    //temporarily add the constraint so that ColumnConstraintLinks can be assigned a parent
                    status = FKConstraint.Add();
                    // The links are pointed at the constraint only if its add succeeded.
                    if (status.IsSuccess)
                    {
                        foreach (IColumnConstraintLink fklink in FKLinks)
                        {
                            fklink.Constraint = FKConstraint;
                        }
                    }

                    // Any stored value other than MANY adds a unique key as well. With no stored
                    // value, neither the many flags nor the unique key are set.
                    if (GetStateValue(Cardinality) != null && 
                        GetStateValue(Cardinality).ToString().ToUpper() != "MANY" && 
                        status.IsSuccess)
                    {
                        // The unique key is built on a copy of the table, and its links are then
                        // attached to the matching columns of the real table.
                        ITable FKTableCopy = (ITable)NewComponent(AddTableWizard.TableMoniker, CurrentUser);
                        if (FKTableCopy != null)
                        {
                            status = FKTableCopy.CopyFrom(table);
                            if (status.IsSuccess)
                            {
                                status = FKTableCopy.AddUniqueKeyReference(srcFamily, srcTableName, ref UKConstraint, ref UKLinks);
                                if (status.IsSuccess)
                                {
                                    UKConstraint.Table = table;

                                    //temporarily add the constraint so that ColumnConstraintLinks can be assigned a parent
                                    status = UKConstraint.Add();

                                    foreach (IColumnConstraintLink uklink in UKLinks)
                                    {
                                        // Assign the constraint to the link
                                        uklink.Constraint = UKConstraint;

                                        // Only the first column of the copy is examined. Each link
                                        // goes onto the real table's first column whose Name
                                        // CompareTo reports equal to it.
                                        if (FKTableCopy.Columns.Count > 0)
                                        {
                                            // Should return only 1
                                            foreach (IColumn fkColumn in FKTableCopy.Columns) // actually only 1
                                            {
                                                foreach (IColumn t in table.Columns)
                                                {
                                                    if (fkColumn.Name.CompareTo(t.Name) == 0)
                                                    {
                                                        t.ColumnConstraintLinks.Add(uklink);
                                                        break;
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (status.IsSuccess)
                    {
                        // A final update saves the constraint and link changes, and it runs only
                        // if every earlier step succeeded.
                        status = table.Update();
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Deploys the code table to the database and shows any errors from its log file.
        /// </summary>
        /// <param name="codeTable"></param>
        private Result DeployCodeTable (ITable codeTable)
        {
            Result status = Result.Success;

            int logFileKey;
            // The table is created or updated from its saved key, and the key of the resulting log
            // file comes back through the out parameter.
            status = MetaWizardUtils.CreateOrUpdateTable ( codeTable.Key, CurrentUser, out logFileKey );
            if (status.IsSuccess)
            {
                // Review log file for errors
                DataSetPager logRecords;
                status = MetaWizardUtils.ValidateLogFile ( logFileKey, CurrentUser, out logRecords );
                if (status.IsSuccess)
                {
                    // Errors are shown only when the first log table has rows. The result of
                    // opening the error applet then becomes the returned status.
                    if ( logRecords . Tables . Count > 0 && logRecords . Tables [ 0 ] . Rows.Count > 0 )
                    {
                        status = CallChildApplet ( "Welririx.MetaData.MetaDataWizards.DisplayDatabaseErrorsApplet", null, new object [ 1 ] { logRecords } );
                    }
                }
            }

            return status;
        }

        #endregion
    }
}
