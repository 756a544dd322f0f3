// Stand-in for the platform: the metadata business object contracts that the wizards call.
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Business.Collections;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.DataTypes;
using Welririx.Core.Foundation;
using Welririx.Core.Restrictions;

namespace Welririx.MetaData
{
	/// <summary>
	/// Deployment state of a table's physical counterpart.
	/// </summary>
	public enum MetaDataTableStatus
	{
		Custom,
		Enhancement,
		Pending,
		Synchronized
	}

	/// <summary>
	/// Cardinality of the child side of a constraint.
	/// </summary>
	public enum CardinalityRelation
	{
		One,
		Many,
		OneToMany
	}

	/// <summary>
	/// What deleting a referenced row does to the rows that refer to it.
	/// </summary>
	public enum DeleteRule
	{
		Restrict,
		Cascades,
		Cascade
	}

	/// <summary>
	/// Error codes of the metadata objects.
	/// </summary>
	public static class MetaDataConstants
	{
		public static class GeneralMetaDataErrors
		{
			public const long TableComponentLoadFailed = 50001;
			public const long TableLoadFailed = 50002;
			public const long ProductFamilyLoadFailed = 50003;
		}
	}

	public interface IProductFamily : IProductFamilyBase, IComponent
	{
		string Owner { get; set; }
		int ProductFamilyKey { get; set; }
		bool IsEnhancementFamily { get; set; }
		ITableCollection Tables { get; }
		Result LoadByID();
		Result Add();
	}

	public interface IProductFamilyCollection : IEnumerable
	{
		Result SetOrderBy(string property, OrderByDirection direction);
		Result Load();
		Result Load(object args, DBOperativeCollection wheres, DBOperativeCollection orderBys);
	}

	public interface ITable : IComponent
	{
		int Key { get; set; }
		string CommonID { get; set; }
		string Name { get; set; }
		string Description { get; set; }
		TableType Type { get; set; }
		bool HasANullRec { get; set; }
		MetaDataTableStatus TableStatus { get; set; }
		IProductFamily ProductFamily { get; }
		IColumnCollection Columns { get; }
		IList Constraints { get; }
		bool ProcessCollectionsRecursively { get; set; }
		Result LoadByID();
		Result Load();
		Result Add();
		Result Update();
		Result CopyFrom(ITable source);
		Result AddFullForeignKeyReference(string family, string table, ref ArrayList columns, ref IConstraint constraint, ref ArrayList links);
		Result AddFullForeignKeyReference(string family, string table, ref ArrayList columns, ref IConstraint constraint, ref ArrayList links, string commonId);
		Result AddUniqueKeyReference(string family, string table, ref IConstraint constraint, ref ArrayList links);
	}

	public interface IDomain
	{
		string CommonID { get; }
	}

	public interface IColumn : IComponent
	{
		int Key { get; set; }
		string CommonID { get; set; }
		string Name { get; set; }
		string Description { get; set; }
		bool IsRequired { get; set; }
		SqlDatabaseType SqlType { get; set; }
		string DefaultValue { get; set; }
		int ShowSearchOrder { get; set; }
		int UseSearchOrder { get; set; }
		int EnumerationGroupingKey { get; set; }
		IDomain Domain { get; }
		ITable Table { get; set; }
		IList ColumnConstraintLinks { get; }
		Result Add();
		Result Update();
		Result Delete();
	}

	public interface IColumnCollection : IEnumerable, IComponent
	{
		int Count { get; }
		IList List { get; }
		object this[int index] { get; }
		bool AutoPage { get; set; }
		event EventHandler<PagerEventArgs> CollectionPaged;
		Result SetOrderBy(string property, OrderByDirection direction);
		Result LoadAllWithDomains(int tableKey);
	}

	public interface IConstraint
	{
		ITable Table { get; set; }
		CardinalityRelation CardinalityChild { get; set; }
		bool IsCardinalityUsedByTheApplication { get; set; }
		DeleteRule DeleteRule { get; set; }
		IList ColumnConstraintLinks { get; }
		Result Add();
	}

	public interface IColumnConstraintLink
	{
		IConstraint Constraint { get; set; }
		IColumn ReferencedColumn { get; }
	}

	public interface IEnumerationGrouping
	{
		int Key { get; set; }
		string CommonID { get; }
		Result Load(DBOperativeCollection wheres);
		Result LoadByKey();
	}
}
