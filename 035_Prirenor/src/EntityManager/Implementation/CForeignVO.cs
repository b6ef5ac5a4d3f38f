/*
 * Describes a foreign-key constraint: the referenced table, the referencing table and the column
 * pairs that link them. The setters are internal, so only this assembly fills in the values.
 */
using System.Collections.Generic;

namespace PrireNor.EntityManager.Implementation
{
  /// <summary>
  /// One pairing of a referenced primary-key column with the foreign-key column that points to it.
  /// </summary>
  public struct ColumnRelation
  {
    public string PkColumnName { get; internal set;}
    public string FkColumnName { get; internal set;}
  }

  public struct CForeignVO
  {
    public string ConstraintName { get; internal set; }

    //of the referenced table
    public TableInfo PkTable { get; internal set; }
    //from the referencing table
    public TableInfo FkTable{ get; internal set; }

  //including relations when constraint has more than 1 field
    public List<ColumnRelation> FKRelations { get ; internal set;}
    /// <summary>
    /// These read through the stored TableInfo values, so they follow whatever PkTable and FkTable
    /// hold.
    /// </summary>
    public string PkTableSchema { get { return PkTable.TableSchema; } }
    public string PkTableName { get { return PkTable.TableName; } }
    public string FkTableSchema { get { return FkTable.TableSchema; } }
    public string FkTableName { get { return FkTable.TableName; } }

  }
}
