// Stand-in for the platform: configuration read from the host's web.config appSettings.
using System;
using System.Configuration;
using System.Data;
using Welririx.Core.Database;

namespace Welririx.Core.SystemConfig
{
	/// <summary>
	/// Where the generated code of the agency's product families goes.
	/// </summary>
	public class AgencyConfig
	{
		public string PhysicalGeneratedFilesPath
		{
			get { return SitePath(AppSetting("GeneratedFilesPath", "WELRIRIX_GENERATED", "Generated")); }
		}

		/// <summary>
		/// A path from the settings; a relative one is under the site's folder.
		/// </summary>
		public static string SitePath(string path)
		{
			return System.IO.Path.Combine(System.Web.HttpRuntime.AppDomainAppPath ?? Environment.CurrentDirectory, path);
		}

		/// <summary>
		/// An appSetting, overridden by an environment variable when that is set.
		/// </summary>
		public static string AppSetting(string key, string environmentVariable, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(environmentVariable);
			if (String.IsNullOrEmpty(value))
				value = ConfigurationManager.AppSettings[key];
			return String.IsNullOrEmpty(value) ? fallback : value;
		}
	}

	/// <summary>
	/// The enumeration settings; keeps the groupings with their values once read.
	/// </summary>
	public class EnumerationsConfig
	{
		private DataTable groupings;

		/// <summary>
		/// Every grouping (key, name) with each of its values (key, value), in order.
		/// </summary>
		internal DataTable Groupings(DataProvider provider)
		{
			if (groupings == null)
				groupings = provider.Query("SELECT g.EnumerationGroupingKey, g.Name, v.EnumerationValueKey, v.Value FROM EnumerationGrouping g " +
					"LEFT JOIN EnumerationValue v ON v.EnumerationGroupingKey = g.EnumerationGroupingKey ORDER BY g.EnumerationGroupingKey, v.EnumerationValueKey");
			return groupings;
		}

		public void ClearEnumerationUtilsCache()
		{
			groupings = null;
		}
	}
}
