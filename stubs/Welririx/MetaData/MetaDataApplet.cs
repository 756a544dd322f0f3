// Stand-in for the platform: the schema manager - lists the product families and their tables
// and starts each wizard; also the list of SQL reserved words.
using System;
using System.Collections;
using System.Reflection;
using Welririx.Core;
using Welririx.Core.SystemConfig;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.MetaData
{
	public class MetaDataApplet : VisualApplet
	{
		private const string Wizards = "Welririx.MetaData.MetaDataWizards.";

		private static readonly string[] ReservedWords = (
			"ABORT ACCESS ADD ALL ALTER AND ANY AS ASC AUDIT BEGIN BETWEEN BY CASCADE CASE CAST CHAR CHECK CLUSTER COLUMN COMMENT " +
			"COMMIT COMPRESS CONNECT CONSTRAINT CREATE CROSS CURRENT CURRENT_DATE CURRENT_TIME CURRENT_TIMESTAMP DATABASE DATE " +
			"DECIMAL DEFAULT DELETE DESC DISTINCT DROP ELSE END ESCAPE EXCEPT EXCLUSIVE EXISTS FILE FLOAT FOR FOREIGN FROM FULL " +
			"GRANT GROUP HAVING IDENTIFIED IMMEDIATE IN INCREMENT INDEX INITIAL INNER INSERT INTEGER INTERSECT INTO IS JOIN KEY " +
			"LEFT LEVEL LIKE LIMIT LOCK LONG MAXEXTENTS MINUS MODE MODIFY NATURAL NOAUDIT NOCOMPRESS NOT NOWAIT NULL NUMBER OF " +
			"OFFLINE ON ONLINE OPTION OR ORDER OUTER PCTFREE PRIMARY PRIOR PRIVILEGES PUBLIC RAW REFERENCES RENAME RESOURCE REVOKE " +
			"RIGHT ROLLBACK ROW ROWID ROWNUM ROWS SELECT SESSION SET SHARE SIZE SMALLINT START SUCCESSFUL SYNONYM SYSDATE TABLE " +
			"THEN TO TRANSACTION TRIGGER UID UNION UNIQUE UPDATE USER VALIDATE VALUES VARCHAR VARCHAR2 VIEW WHEN WHENEVER WHERE WITH"
			).Split(' ');

		/// <summary>
		/// Whether the name is an SQL reserved word.
		/// </summary>
		public static bool IsReservedWord(string name)
		{
			return Array.IndexOf(ReservedWords, name.Trim().ToUpper()) != -1;
		}

		public Result InitView(bool isRoot)
		{
			return InitView();
		}

		/// <summary>
		/// Lists every product family with its tables.
		/// </summary>
		protected override Result InitialLoad()
		{
			Grid grid = (Grid)FindControl("gTables");
			grid.State.AddData(CurrentUser.GetProvider().Query(
				"SELECT t.TableKey, f.Name AS Family, f.Owner, t.CommonID, t.Type, t.TableStatus FROM ProductFamily f " +
				"LEFT JOIN \"Table\" t ON t.ProductFamilyKey = f.ProductFamilyKey ORDER BY f.Name, t.CommonID"));
			return Result.Success;
		}

		public Result OnCreateBusinessObject()
		{
			return CallChildApplet(Wizards + "AddTableWizard", null);
		}

		public Result OnCreateCodeDefinition()
		{
			return CallChildApplet(Wizards + "AddTableWizard", null, true);
		}

		public Result OnSearchVendorFamilies()
		{
			return CallChildApplet(Wizards + "ProductFamilySearchApplet", null);
		}

		public Result OnSearchAllFamilies()
		{
			return CallChildApplet(Wizards + "ProductFamilySearchApplet", null, true);
		}

		/// <summary>
		/// Creates a table linked to the selected one ("Owner.Family.Table").
		/// </summary>
		public Result OnCreateLinkedTable()
		{
			return CallForSelectedTable("AddTableWizard", true);
		}

		public Result OnTableContent()
		{
			return CallForSelectedTable("TableContentApplet", false);
		}

		public Result OnAddColumn()
		{
			return CallForSelectedTable("ColumnWizardApplet", false);
		}

		/// <summary>
		/// Starts the wizard for the selected table, given by its moniker or its key.
		/// </summary>
		private Result CallForSelectedTable(string wizard, bool byMoniker)
		{
			Result result = Result.Success;
			ITable table = SelectedTable(ref result);
			if (table != null)
				result = CallChildApplet(Wizards + wizard, null, byMoniker ? (object)(table.ProductFamily.Owner + "." + table.ProductFamily.Name + "." + table.CommonID) : table.Key);
			return result;
		}

		/// <summary>
		/// Compiles the family typed into ebFamily and shows the compiler's messages.
		/// </summary>
		public Result OnCompileFamily()
		{
			string family = (string)GetControlValue("ebFamily");
			string path = DBCodeGen.AgencyUtils.AgencyConfig.PhysicalGeneratedFilesPath;
			object[] args = { family, ServerApplication.AgencyName, DBCodeGen.CodingType.BusinessObjectsAndSpec, path, path, new ArrayList(), null };
			Type utils = Type.GetType(Wizards + "MetaWizardUtils, Welririx.MetaData.MetaDataWizards", true);
			Result result = (Result)utils.GetMethod("CompileProductFamily").Invoke(null, args);
			OpenMessageBox("Compiled " + family + ". Compiler messages:\n" + (args[6] ?? "none"));
			return result;
		}

		private ITable SelectedTable(ref Result result)
		{
			GridState state = (GridState)GetControlValue("gTables");
			ITable table = null;
			if (state.SelectedKey is int)
			{
				table = (ITable)NewComponent("Welririx.MetaData.Table");
				table.Key = (int)state.SelectedKey;
				result = table.LoadByKey();
			}
			else
			{
				result = new Result(1, ResultSeverity.Validation, "Select a table first.");
			}
			return result.IsSuccess ? table : null;
		}
	}
}
