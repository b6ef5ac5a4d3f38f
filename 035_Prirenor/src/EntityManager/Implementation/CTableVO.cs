/*
 * Describes a table and its columns. The name properties all read through the TableInfo stored in
 * hl.
 */
using System.Collections.Generic;

namespace PrireNor.EntityManager.Implementation
{
    public struct CTableVO
  {
    public List<CColumnVO> Columns;


    private TableInfo hl;

    public TableInfo TableInfo
    {
      // A readonly getter can be called on readonly instances without the compiler making a
      // defensive copy of the struct.
      readonly get { return hl; }
      internal set { hl = value; }
    }


    public string TableName
    {
      get { return TableInfo.TableName;}
    }
    public string TableSchema
    {
      get { return TableInfo.TableSchema; }
    }
    public string SchemaScopedTableName { get { return TableInfo.SchemaScopedTableName; } }
  }
}
