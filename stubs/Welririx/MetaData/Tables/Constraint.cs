// Stand-in for the platform: a table's constraint (a row of "Constraint") and its column links.
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.AccessControl;

namespace Welririx.MetaData.Tables
{
	/// <summary>
	/// A foreign key ('F') or unique key ('U') of a table on the key of a referenced table.
	/// </summary>
	public class Constraint : MetaDataComponent, IConstraint
	{
		private readonly ArrayList links = new ArrayList();

		public Constraint(IAccessUser user) : base(user)
		{
			Type = "F";
		}

		internal int Key { get; set; }
		public ITable Table { get; set; }
		internal string Type { get; set; }
		internal int ReferencedTableKey { get; set; }
		public CardinalityRelation CardinalityChild { get; set; }
		public bool IsCardinalityUsedByTheApplication { get; set; }
		public DeleteRule DeleteRule { get; set; }
		public IList ColumnConstraintLinks { get { return links; } }

		internal void Read(ITable table, DataRow row)
		{
			Table = table;
			Key = Int(row, "ConstraintKey");
			Type = Text(row, "Type");
			ReferencedTableKey = Int(row, "ReferencedTableKey");
			CardinalityChild = (CardinalityRelation)Int(row, "CardinalityChild");
			IsCardinalityUsedByTheApplication = Int(row, "IsCardinalityUsedByTheApplication") != 0;
			DeleteRule = (DeleteRule)Int(row, "DeleteRule");
			foreach (DataRow link in Provider.Query("SELECT * FROM ColumnConstraintLink WHERE ConstraintKey = @p0 ORDER BY ColumnConstraintLinkKey", Key).Rows)
				links.Add(new ColumnConstraintLink(user, this, null, Int(link, "ReferencedColumnKey")));
		}

		/// <summary>
		/// Inserts the constraint row; its Table must have a key. The links are saved with their columns.
		/// </summary>
		public Result Add()
		{
			if (Table == null || Table.Key == 0)
				return new Result(MetaDataConstants.GeneralMetaDataErrors.TableLoadFailed, ResultSeverity.Error, "The constraint has no saved table.");
			Provider.Execute("INSERT INTO \"Constraint\"(TableKey, Type, ReferencedTableKey, CardinalityChild, IsCardinalityUsedByTheApplication, DeleteRule) VALUES(@p0, @p1, @p2, @p3, @p4, @p5)",
				Table.Key, Type, ReferencedTableKey, (int)CardinalityChild, IsCardinalityUsedByTheApplication, (int)DeleteRule);
			Key = Provider.LastKey();
			return Result.Success;
		}
	}

	/// <summary>
	/// Links a column (the one whose ColumnConstraintLinks holds it) through a constraint to the referenced column.
	/// </summary>
	public class ColumnConstraintLink : IColumnConstraintLink
	{
		private readonly IAccessUser user;
		private readonly int referencedColumnKey;
		private IColumn referencedColumn;
		private int key;

		internal ColumnConstraintLink(IAccessUser user, IConstraint constraint, IColumn referencedColumn, int referencedColumnKey)
		{
			this.user = user;
			Constraint = constraint;
			this.referencedColumn = referencedColumn;
			this.referencedColumnKey = referencedColumnKey;
		}

		public IConstraint Constraint { get; set; }

		/// <summary>
		/// The referenced column with its table, loaded on first use.
		/// </summary>
		public IColumn ReferencedColumn
		{
			get
			{
				if (referencedColumn == null && referencedColumnKey > 0)
				{
					Column column = new Column(user);
					column.Key = referencedColumnKey;
					column.LoadByKey();
					referencedColumn = column;
				}
				return referencedColumn;
			}
		}

		/// <summary>
		/// Inserts the link of the column once (adding its constraint first when that has no key yet).
		/// </summary>
		internal Result Add(int columnKey)
		{
			Result result = Result.Success;
			Constraint constraint = (Constraint)Constraint;
			if (constraint.Key == 0)
				result = constraint.Add();
			if (result.IsSuccess && key == 0)
			{
				user.GetProvider().Execute("INSERT INTO ColumnConstraintLink(ConstraintKey, ColumnKey, ReferencedColumnKey) VALUES(@p0, @p1, @p2)",
					constraint.Key, columnKey, referencedColumnKey);
				key = user.GetProvider().LastKey();
			}
			return result;
		}
	}
}
