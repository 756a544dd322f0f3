// Stand-in for the platform: code generation and compilation of product families' business objects.
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Text;
using Microsoft.CSharp;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Database;
using Welririx.Core.SystemConfig;

namespace DBCodeGen
{
	public enum CodingType
	{
		BusinessObjectsAndSpec
	}

	/// <summary>
	/// Finds the product families that depend on a family.
	/// </summary>
	public class DBCodeGen
	{
		/// <summary>
		/// Nothing to prepare: the metadata is read on each call and BusinessObjectsAndSpec is the only coding type.
		/// </summary>
		public Result Init(DataProvider provider, CodingType codeType)
		{
			return Result.Success;
		}

		/// <summary>
		/// Appends the families whose tables reference the family's tables, each once.
		/// </summary>
		public Result GetAllPossibleRelatedProductFamilies(string family, ref ArrayList families, DataProvider provider, IAccessUser user)
		{
			Result result = Result.Success;
			try
			{
				DataTable related = provider.Query("SELECT DISTINCT pf.Name FROM \"Constraint\" c JOIN \"Table\" t ON t.TableKey = c.TableKey " +
					"JOIN ProductFamily pf ON pf.ProductFamilyKey = t.ProductFamilyKey JOIN \"Table\" rt ON rt.TableKey = c.ReferencedTableKey " +
					"JOIN ProductFamily rf ON rf.ProductFamilyKey = rt.ProductFamilyKey WHERE rf.Name = @p0 ORDER BY pf.Name", family);
				ArrayList names = new ArrayList(families.Count);
				foreach (object name in families)
					names.Add(Convert.ToString(name).ToUpperInvariant());
				foreach (DataRow row in related.Rows)
					if (!names.Contains(((string)row["Name"]).ToUpperInvariant()))
					{
						names.Add(((string)row["Name"]).ToUpperInvariant());
						families.Add((string)row["Name"]);
					}
			}
			catch (Exception ex)
			{
				result = new Result(1, ResultSeverity.Error, "Unable to find the families related to " + family + ".", ex);
			}
			return result;
		}
	}

	public static class AgencyUtils
	{
		private static readonly AgencyConfig agencyConfig = new AgencyConfig();

		public static AgencyConfig AgencyConfig { get { return agencyConfig; } }
	}

	/// <summary>
	/// Writes and compiles the generated code of a product family: one class per table in
	/// &lt;path&gt;/&lt;family&gt;/, compiled into &lt;path&gt;/&lt;family&gt;.dll.
	/// </summary>
	public class AgencyGeneration
	{
		private readonly string path;
		private readonly IAccessUser user;

		public AgencyGeneration(string generatedFilesPath, IAccessUser user)
		{
			path = generatedFilesPath;
			this.user = user;
		}

		/// <summary>
		/// Writes a class per table (namespace the family, class the table's CommonID) with a property per column.
		/// </summary>
		public Result Generate(string family)
		{
			Result result = Result.Success;
			try
			{
				DataProvider provider = user.GetProvider();
				DataTable tables = provider.Query("SELECT t.TableKey, t.CommonID, f.Name FROM \"Table\" t JOIN ProductFamily f ON f.ProductFamilyKey = t.ProductFamilyKey WHERE f.Name = @p0", family);
				if (tables.Rows.Count == 0)
					return new Result(1, ResultSeverity.Error, "Product family " + family + " has no tables to generate.");
				string folder = Path.Combine(path, family);
				Directory.CreateDirectory(folder);
				foreach (string old in Directory.GetFiles(folder, "*.cs"))
					File.Delete(old);
				foreach (DataRow table in tables.Rows)
				{
					StringBuilder code = new StringBuilder("// Generated business object of product family " + table["Name"] + ".\nusing System;\n\nnamespace " + table["Name"] + "\n{\n\tpublic class " + table["CommonID"] + "\n\t{\n");
					foreach (DataRow column in provider.Query("SELECT CommonID, IsRequired, SqlType FROM \"Column\" WHERE TableKey = @p0 ORDER BY ColumnKey", table["TableKey"]).Rows)
						code.Append("\t\tpublic " + CSharpType((string)column["SqlType"], Convert.ToBoolean(column["IsRequired"])) + " " + column["CommonID"] + " { get; set; }\n");
					File.WriteAllText(Path.Combine(folder, table["CommonID"] + ".cs"), code.Append("\t}\n}\n").ToString());
				}
			}
			catch (Exception ex)
			{
				result = new Result(1, ResultSeverity.Error, "Unable to generate the code of product family " + family + ".", ex);
			}
			return result;
		}

		/// <summary>
		/// Compiles the family's generated files; a failure's message holds the compiler messages.
		/// </summary>
		public Result Compile(string family)
		{
			StringCollection messages = new StringCollection();
			Result result = WelririxCompiler.Compile(path, family, messages);
			if (result.HasFailed)
			{
				string[] lines = new string[messages.Count];
				messages.CopyTo(lines, 0);
				result = new Result(result.Code, result.Severity, result.Message + "\n" + String.Join("\n", lines));
			}
			return result;
		}

		/// <summary>
		/// The C# type of a column's SqlDatabaseType name; value types are nullable unless the column is required.
		/// </summary>
		private static string CSharpType(string sqlType, bool required)
		{
			string type;
			switch (sqlType.ToUpperInvariant())
			{
				case "SHORT": type = "short"; break;
				case "INTEGER": type = "int"; break;
				case "LONG": type = "long"; break;
				case "DECIMAL": case "CURRENCY": case "SMALLMONEY": type = "decimal"; break;
				case "FLOAT8": case "DOUBLE": case "FLOAT": type = "double"; break;
				case "REAL": type = "float"; break;
				case "TIMESTAMP": case "DATETIME": type = "DateTime"; break;
				case "LONGVARBIN": return "byte[]";
				default: return "string";
			}
			return required ? type : type + "?";
		}
	}

	public class WelririxCompiler
	{
		/// <summary>
		/// Compiles the family's generated files; messages gets every compiler message, one a line.
		/// The generated classes reference only the framework, so referencedBusinessObjects is not needed.
		/// </summary>
		public Result CompileProductFamily(string family, string owner, CodingType codeType, ArrayList referencedBusinessObjects, out StringCollection messages)
		{
			messages = new StringCollection();
			return Compile(AgencyUtils.AgencyConfig.PhysicalGeneratedFilesPath, family, messages);
		}

		/// <summary>
		/// Compiles &lt;path&gt;/&lt;family&gt;/*.cs into &lt;path&gt;/&lt;family&gt;.dll.
		/// </summary>
		internal static Result Compile(string path, string family, StringCollection messages)
		{
			string folder = Path.Combine(path, family);
			string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.cs") : new string[0];
			return Compile(files, null, Path.Combine(path, family + ".dll"), new string[0], messages, "Product family " + family);
		}

		/// <summary>
		/// Compiles C# files, or the source when it is given, with CodeDom (Mono's compiler) into output;
		/// messages gets every compiler message. Failed on a compiler error.
		/// </summary>
		internal static Result Compile(string[] files, string source, string output, string[] references, StringCollection messages, string what)
		{
			Result result = Result.Success;
			CompilerParameters parameters = new CompilerParameters(references);
			parameters.OutputAssembly = output;
			try
			{
				using (CSharpCodeProvider compiler = new CSharpCodeProvider())
				{
					CompilerResults compiled = source == null ? compiler.CompileAssemblyFromFile(parameters, files) : compiler.CompileAssemblyFromSource(parameters, source);
					foreach (CompilerError error in compiled.Errors)
						messages.Add(error.ToString());
					if (compiled.Errors.HasErrors)
						result = new Result(1, ResultSeverity.Error, what + " did not compile.");
				}
			}
			catch (Exception ex)
			{
				result = new Result(1, ResultSeverity.Error, what + " could not be compiled.", ex);
			}
			return result;
		}
	}
}
