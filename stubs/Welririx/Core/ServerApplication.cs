// Stand-in for the platform: the server application, component creation by moniker, its caches.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Text;
using Welririx.Core.AccessControl;
using Welririx.Core.Business.Rules;
using Welririx.Core.Database;
using Welririx.Core.SystemConfig;

namespace Welririx.Core
{
	public static class ServerApplication
	{
		/// <summary>
		/// Set while a table's physical schema is being changed.
		/// </summary>
		public static bool g_bDatabaseBeingUpdated;

		private static readonly EnumerationsConfig enumerationsConfig = new EnumerationsConfig();
		private static readonly SchemaLoader schemaLoader = new SchemaLoader();

		public static EnumerationsConfig EnumerationsConfig { get { return enumerationsConfig; } }

		/// <summary>
		/// The agency that owns the families created here (appSetting "AgencyName").
		/// </summary>
		public static string AgencyName
		{
			get { return AgencyConfig.AppSetting("AgencyName", "WELRIRIX_AGENCY", "Agency"); }
		}

		/// <summary>
		/// Creates the component whose type's full name is the moniker, working for the user.
		/// </summary>
		public static object NewComponent(string moniker, object args, IAccessUser user)
		{
			Type type = Type.GetType(moniker + ", Welririx", true);
			return Activator.CreateInstance(type, user);
		}

		/// <summary>
		/// Stores the access item of a code definition table, on a connection of its own.
		/// </summary>
		public static Result AddCodeDefinitionTableAccessItem(string agency, string family, string commonId)
		{
			DataProvider provider = new DataProvider();
			try
			{
				provider.Execute("INSERT INTO CodeDefinitionAccessItem(Agency, ProductFamily, CommonID) VALUES(@p0, @p1, @p2)", agency, family, commonId);
			}
			finally
			{
				provider.Connection.Dispose();
			}
			return Result.Success;
		}

		/// <summary>
		/// The stand-in keeps no column offsets: MDInstaller and the business objects read the
		/// columns from the database each time, so there is nothing to drop.
		/// </summary>
		public static void ClearColumnOffsets()
		{
		}

		public static SchemaLoader GetSchemaLoader(DataProvider provider)
		{
			return schemaLoader;
		}
	}

	/// <summary>
	/// Would load and pool the generated business objects of product families; the stand-in runs none of them.
	/// </summary>
	public class SchemaLoader
	{
		/// <summary>
		/// The stand-in pools no family assemblies (nothing runs the generated classes), so there is
		/// nothing to drop: the next compile's &lt;family&gt;.dll is what a load would read.
		/// </summary>
		public Result ClearPoolForFamily(string family)
		{
			return Result.Success;
		}
	}

	/// <summary>
	/// The formula handlers stored for product families. A formula is a C# expression that may use the
	/// families' generated classes; rebuilding compiles the formulas against the families' assemblies.
	/// </summary>
	public class EventHandlerCollection : IEventHandlerCollection
	{
		private readonly IAccessUser user;
		private readonly DataTable handlers = new DataTable();

		public EventHandlerCollection(IAccessUser user)
		{
			this.user = user;
		}

		public int Count
		{
			get { return handlers.Rows.Count; }
		}

		/// <summary>
		/// Appends the handlers of the families; formulaNames gets all their names, comma separated, or stays null.
		/// </summary>
		public Result LoadHandlersForAllAgencyProducts(ArrayList productFamilies, ref string formulaNames)
		{
			Result result = Result.Success;
			try
			{
				foreach (string family in productFamilies)
					handlers.Merge(user.GetProvider().Query("SELECT EventHandlerKey, ProductFamily, Name, Formula FROM EventHandler WHERE ProductFamily = @p0 ORDER BY EventHandlerKey", family));
				ArrayList names = new ArrayList();
				foreach (DataRow handler in handlers.Rows)
					names.Add(handler["Name"]);
				if (names.Count > 0)
					formulaNames = String.Join(", ", (string[])names.ToArray(typeof(string)));
			}
			catch (Exception ex)
			{
				result = new Result(1, ResultSeverity.Error, "Unable to load the event handlers.", ex);
			}
			return result;
		}

		/// <summary>
		/// Compiles every formula (a method returning it) against the families' assemblies into
		/// &lt;generated files&gt;/Formulas.dll; errorMessage gets the compiler's messages, one a line, when one fails.
		/// </summary>
		public Result RebuildFormulasForAgencyProductFamily(ref string errorMessage)
		{
			string path = DBCodeGen.AgencyUtils.AgencyConfig.PhysicalGeneratedFilesPath;
			ArrayList references = new ArrayList();
			StringBuilder source = new StringBuilder("using System;\n");
			foreach (DataRow handler in handlers.Rows)
			{
				string assembly = Path.Combine(path, handler["ProductFamily"] + ".dll");
				if (File.Exists(assembly) && !references.Contains(assembly))
				{
					references.Add(assembly);
					source.Append("using " + handler["ProductFamily"] + ";\n");
				}
			}
			source.Append("public static class Formulas\n{\n");
			foreach (DataRow handler in handlers.Rows)
				source.Append("\tpublic static object Handler" + handler["EventHandlerKey"] + "() { return (\n#line 1 \"" + ((string)handler["Name"]).Replace("\"", "") + "\"\n" + handler["Formula"] + "\n#line default\n\t); }\n");
			StringCollection messages = new StringCollection();
			Directory.CreateDirectory(path);
			Result result = DBCodeGen.WelririxCompiler.Compile(null, source.Append("}\n").ToString(), Path.Combine(path, "Formulas.dll"), (string[])references.ToArray(typeof(string)), messages, "The formulas");
			if (result.HasFailed && messages.Count > 0)
			{
				string[] lines = new string[messages.Count];
				messages.CopyTo(lines, 0);
				errorMessage = String.Join("\n", lines);
				result = Result.Success;
			}
			return result;
		}
	}
}
