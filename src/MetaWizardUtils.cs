/*
 * Static helpers that push a metadata table definition to the database and rebuild generated code
 * for its product families. SynchronizeTable drives the steps in order: it marks the table Pending
 * in a transaction, records the installer's current log key, creates or alters the table, and then
 * queries log rows written after that key for errors. Only when that query finds nothing does it
 * generate and compile code, clear the schema pool and clear the enumeration cache.
 * PreSynchronizeTable and GenerateCodeForTable share an ArrayList of product family names, which
 * GenerateRelatedProductFamilies fills when it is empty and then walks in order.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using DBCodeGen;
using Welririx.MetaData;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Data.Paging;
using Welririx.Core.Data;
namespace Welririx.MetaData.MetaDataWizards
{
	/// <summary>
	/// Summary description for MetaWizardUtils.
	/// </summary>
	public class MetaWizardUtils
	{
		#region Public Static methods
		/// <summary>
		/// Returns the result of the first step that does not let the sequence continue. Code
		/// generation runs only when the log query reports no data, meaning no error rows after the
		/// starting key; any other query result ends the sequence and leaves the rows in
		/// errorResults. compileErrors is assigned only when code generation runs.
		/// </summary>
		public static Result SynchronizeTable(ITable table, IAccessUser currentUser, out DataSetPager errorResults, out string compileErrors, ArrayList oAllPFs)
		{
			errorResults = null;
			compileErrors = null;
			Result result = Result.Success;
			int logKey;

			// backup the key of the table
			int tableKey = table.Key;
			// update the Deployment Status to "pending"
			result = ChangeDeploymentFlag(table, currentUser);
			// Create the table or alter it
			if (result.IsSuccess)
			{
				// The global flag is raised only around CreateOrUpdateTable and lowered right
				// after it, whether that step succeeded or not.
				ServerApplication.g_bDatabaseBeingUpdated = true;
				result = CreateOrUpdateTable(tableKey, currentUser, out logKey);
				ServerApplication.ClearColumnOffsets();

                ServerApplication.g_bDatabaseBeingUpdated = false;
                // Check the log file
				if (result.IsSuccess)
				{
					// logKey is the log position captured before the alteration, so only entries
					// written by this synchronization are examined.
					result = ValidateLogFile(logKey, currentUser, out errorResults);
					if (result.IsNoDataFound)
					{
						// Generate the code
						result = GenerateCodeForTable(table, currentUser, out compileErrors, oAllPFs);
						if (result.IsSuccess)
						{
							SchemaLoader sl = ServerApplication.GetSchemaLoader(currentUser.GetProvider());
							// Adding the clear-pool result to the generation result makes a
							// failure to clear the pool show in the returned result.
							result += sl.ClearPoolForFamily(table.ProductFamily.Name);
						}

						if (result.IsSuccess)
						{
							ServerApplication.EnumerationsConfig.ClearEnumerationUtilsCache();
						}
					}
				}
			}

			return result;
		}
		#endregion

		#region Private and Protected Static methods


		/// <summary>
		/// Sets TableStatus to Pending and saves it inside its own provider transaction, committing
		/// when the update succeeds. If BeginTransaction fails, that result is returned and the
		/// table is not touched.
		/// </summary>
		public static Result ChangeDeploymentFlag(ITable table,
			IAccessUser currentUser)
		{
			Result result = Result.Success;

			// Turn on the Pending flag
			result = currentUser.GetProvider().BeginTransaction();
			if (result.IsSuccess)
			{
				try
				{
					table.TableStatus = MetaDataTableStatus.Pending;
					result = table.Update();
					if (result.IsSuccess)
					{
						result = currentUser.GetProvider().Commit();
					}
					else
					{
						// The rollback result is added to the update failure so both are reported.
						// An exception in the try block is turned into an error result and rolled
						// back.
						result += currentUser.GetProvider().Rollback();
					}
				}
				catch (Exception ex)
				{
					result = new Result(510040, ResultSeverity.Error, "Error occurred while attempting to change the tables deployment flag.", ex);
					result += currentUser.GetProvider().Rollback();
				}
			}
			return result;
		}

		/// <summary>
		/// Generates and compiles every family in oAllPFs with code file generation turned on. If
		/// the list is empty, it is first seeded with the table's own family and the families
		/// related to it.
		/// </summary>
		public static Result GenerateCodeForTable(ITable table,
			IAccessUser currentUser,
			out string compilerErrors,
			ArrayList oAllPFs)
		{		
			Result result = Result.Success;
			compilerErrors = null;
			string relatedProductFamilies = null;
			string sProdFamilyName = table.ProductFamily.Name;
			bool bCompileAndDeploy=true;			
			result = GenerateRelatedProductFamilies(currentUser, sProdFamilyName,bCompileAndDeploy, out relatedProductFamilies, out compilerErrors, ref oAllPFs);
			return result;
		}

		/// <summary>
		/// Records the installer's starting log key before running the alteration, so the caller
		/// can later read only newer log entries. If setting the starting key fails, logKey stays
		/// -1 and the alteration is skipped.
		/// </summary>
		public static Result CreateOrUpdateTable(int tableKey, IAccessUser currentUser, out int logKey)
		{
			Result result = Result.Success;
			logKey = -1;
			MDInstaller mdi = new MDInstaller();
			result = mdi.SetStartingLogKey(currentUser.GetProvider());
			if (result.IsSuccess)
			{
				mdi.GetStartingLogKey(out logKey);
			}


			if (result.IsSuccess)
			{
				result = mdi.CreateDBAlterationAndProcess(tableKey, true, currentUser.GetProvider(),  null);
			}
			return result;
		}

		/// <summary>
		/// Selects error text, SQL statement and time from MetaData LogInfo for rows whose key is
		/// greater than logKey and whose reported error contains neither "Success" nor "Warning".
		/// For example, with logKey 120, row 121 reading "Column too long" is returned, while row
		/// 122 reading "General Success" is not.
		/// </summary>
		public static Result ValidateLogFile(int logKey,
			IAccessUser currentUser,
			out DataSetPager errorResults)
		{
			Result result = Result.Success;
			errorResults = null;
			SqlBuilder builder = new SqlBuilder(currentUser.GetProvider());
			// Begin query
			builder.InitializeQuery();
			// Add Tables
			result = builder.AddTableToQuery("MetaData", "LogInfo");
			if (result.IsSuccess)
			{
				// Specify select columns
				builder.AddSelectOperativeByCommonID(new IDOperativeByCommonID("MetaData", "LogInfo.ReportedError"));
				builder.AddSelectOperativeByCommonID(new IDOperativeByCommonID("MetaData", "LogInfo.SQLStatement"));
				builder.AddSelectOperativeByCommonID(new IDOperativeByCommonID("MetaData", "LogInfo.AddedDateTime"));

				builder.AddWhereIDOperativeByCommonID(new IDOperativeByCommonID("MetaData", "LogInfo.ReportedError", ComparisonOperator.NotLike, "%General Success%"));
				builder.AddWhereIDOperativeByCommonID(new IDOperativeByCommonID("MetaData", "LogInfo.ReportedError", ComparisonOperator.NotLike, "%Success%"));
				builder.AddWhereIDOperativeByCommonID(new IDOperativeByCommonID("MetaData", "LogInfo.ReportedError", ComparisonOperator.NotLike, "%Warning%"));
                builder.AddWhereIDOperativeByCommonID(new IDOperativeByCommonID("MetaData", "LogInfo.Key", ComparisonOperator.Greater, logKey));
				result = builder.ExecuteSql(out errorResults);
			}
			return result;
		}

		/// <summary>
		/// Works only for a family name that is neither empty nor a single space. It fills oAllPFs
		/// with the family and its related families without generating code, and sets sMessage to a
		/// list of them when there are two or more. It then adds the families of tables that the
		/// table's constraints reference; these come after the message is built, so they do not
		/// appear in it.
		/// </summary>
		public static Result PreSynchronizeTable(ITable table,
			IAccessUser currentUser,
			out string sMessage ,ref ArrayList oAllPFs)
		{
			Result result = Result.Success;
			sMessage = null;
			string sRelatedProductFamilies = null;
			string sProdFamilyName = table.ProductFamily.Name;
			if(sProdFamilyName.Length>0 && sProdFamilyName.CompareTo(" ")!=0)
			{				
				result = GenerateRelatedProductFamilies(currentUser, sProdFamilyName, false, out sMessage, out sRelatedProductFamilies, ref oAllPFs);
				if (result.IsSuccess || result.IsNoDataFound)
				{
					GetPendingProductFamilies(table, ref oAllPFs);								
				}								
			}						
			return result;
		}

		private static void GetPendingProductFamilies(ITable table, ref ArrayList oAllPFs)
		{			
			// Each column link of each constraint is visited, and the family of the referenced
			// column's table is taken. Inserting at the front means GenerateRelatedProductFamilies
			// processes these families before the ones already in the list.
			foreach(IConstraint constraint in table.Constraints)
			{			
				foreach (IColumnConstraintLink link in constraint.ColumnConstraintLinks)
				{
					ITable tbl = link.ReferencedColumn.Table;
					string sPFName = tbl.ProductFamily.Name ;
					// Families already in the list, empty names and tables whose family owner is
					// "Welririx" are skipped. The check against "Welririx" is case-sensitive. New
					// names go to the front of the list.
					if(!oAllPFs.Contains(sPFName)&&sPFName.Length>0 && tbl.ProductFamily.Owner!="Welririx")
					{					
						oAllPFs.Insert(0,sPFName);						
					}					
				}
			}		
		}
		/// <summary>
		/// Generates source for one family only when generateCodeFiles is true, then compiles it;
		/// the compile is skipped if generation failed. compilerErrors is returned as an empty
		/// string.
		/// </summary>
		private static Result GenerateAndCompileForProductFamily( bool generateCodeFiles,
			string productFamily,
			IAccessUser currentUser,
			out string compilerErrors)

		{
			Result hr = Result.Success;
			compilerErrors = "";

			AgencyGeneration pfGenerator = new AgencyGeneration(AgencyUtils.AgencyConfig.PhysicalGeneratedFilesPath, currentUser);
			
			if (generateCodeFiles)
			{
				hr = pfGenerator.Generate(productFamily);
			}

			if (hr.IsSuccess)
			{
				hr = pfGenerator.Compile(productFamily);
			}
			return hr;
		}

		/// <summary>
		/// Compiles through WelririxCompiler and joins any messages into one string, each followed
		/// by CR LF; for example, messages "a" and "b" give "a\r\nb\r\n". compilerErrors stays null
		/// when there are no messages.
		/// </summary>
		public static Result CompileProductFamily(string productFamilyName,
			string agencyOwner,
			CodingType codeType,
			string sourceCodePath,
			string outputPath,ArrayList aReferencedWelririxBusObjs,
			out string compilerErrors)
		{
			Result hr = Result.Success;
			StringCollection messages = null;
			compilerErrors = null;
			WelririxCompiler compiler = new WelririxCompiler();

			hr = compiler.CompileProductFamily(productFamilyName, agencyOwner, codeType,aReferencedWelririxBusObjs, out messages);
			if (messages != null && messages.Count > 0)
			{
				StringBuilder sb = new StringBuilder();
				foreach (string s in messages)
				{
					sb.Append(s);
					sb.Append('\r');
					sb.Append('\n');
				}
				compilerErrors = sb.ToString();

			}

			return hr;
		}


		/// <summary>
		/// Only use this function if 
		/// 1) we are absolutely positive that only the parent product families will be referenced.
		/// 2) That product family names are in hierarchy in the array list. Those that have parent appears before the pf with parents.
		/// If not, call the function that is not generic.
		/// </summary>
		private static Result GetAllPossibleRelatedAgencyProductFamilies(			
			IAccessUser currentUser,
			bool bGenCodeFiles,
			string sOriginalPF,
			ref ArrayList aAllAgencyPFs)
		{
			// Initializes the code generator for business objects and spec, then asks it for the
			// families related to sOriginalPF, which are placed into the list passed by reference.
			Result hr = Result.Success;
			DBCodeGen.CodingType codeType = CodingType.BusinessObjectsAndSpec;
			DBCodeGen.DBCodeGen dbCodeGen = new DBCodeGen.DBCodeGen();
			hr = dbCodeGen.Init(currentUser.GetProvider(), codeType);
			if (hr.IsSuccess)
			{
				hr = dbCodeGen.GetAllPossibleRelatedProductFamilies(sOriginalPF, ref aAllAgencyPFs, currentUser.GetProvider(),currentUser);
			}
			return hr;
		}
		

		/// <summary>
		/// Builds the family list only when it arrives empty, seeding it with sProdFamilyName
		/// before asking for related families. With bGenCodeFiles set, each family is generated and
		/// compiled in list order, the results are combined, and the loop stops at the first
		/// failure. Otherwise nothing is compiled, and sMsg lists the families one per line, but
		/// only when there are two or more: ["A","B"] gives "A\nB\n", while ["A"] leaves sMsg null.
		/// </summary>
		private static Result GenerateRelatedProductFamilies(IAccessUser currentUser, string sProdFamilyName,
			bool bGenCodeFiles, out string sMsg, out string compilerErrors, ref ArrayList oAllPossiblePFs)
		{
			Result result = Result.Success;
			sMsg = null;
			compilerErrors = null;
			if (oAllPossiblePFs.Count == 0)
			{
				oAllPossiblePFs.Add(sProdFamilyName);
				result+=GetAllPossibleRelatedAgencyProductFamilies(currentUser, bGenCodeFiles, sProdFamilyName, ref oAllPossiblePFs);
			}
			
			if (oAllPossiblePFs != null)
			{
				if (oAllPossiblePFs.Count>0)
				{
					if (bGenCodeFiles)
					{					
						foreach (string sPF in oAllPossiblePFs)
						{
							result += GenerateAndCompileForProductFamily(true, sPF, currentUser, out compilerErrors);
							if (result.HasFailed)
							{
								break;
							}
						}				
					}
					else
					{
						if (oAllPossiblePFs.Count > 1)
						{
							foreach (string sPF in oAllPossiblePFs)
							{
								if (sPF != null)
								{
									sMsg += sPF + "\n";
								}
							}
						}
					}

				}
			}				
			return result;
		}
		#endregion
	}
}
