using System.Data.Common;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Data.Odbc;

namespace PrireNor.BusinessEntities.DatabaseDictionary
{
    /// <summary>
    /// Maps each row of vwBA_Sync_AllTables to an object that holds only a table name. That name is
    /// also the LINQ to SQL identity, so it must be unique in the view for the DataContext to keep
    /// rows apart.
    /// </summary>
    [Table(Name="vwBA_Sync_AllTables")]
	public class DatabaseTable
	{
        private string _tableName;

        public DatabaseTable()
        {
        }

        [Column(Name = "TABLE_NAME", IsPrimaryKey=true)]
        public string TableName
        {
            get
            {
                return this._tableName;
            }
            set
            {
                this._tableName = value;
            }
        }
	}
}
