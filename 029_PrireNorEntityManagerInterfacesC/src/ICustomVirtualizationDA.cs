using System.Data;

namespace PrireNor.EntityManager.Interfaces.CustomSource

{
    /// <summary>
    /// Declares the entity operations of a custom source that is handed an ICustomProviderDA
    /// through Init. They read one instance, a filtered table or a single attribute, check
    /// existence, and add, update or delete. KeyColumn arrays pick out instances, EntityColumn
    /// arrays carry the values to write, and add and update return EntityOutputColumn arrays.
    /// </summary>
    public interface ICustomVirtualizationDA
    {
        void Init(ICustomProviderDA provider);

        DataSet GetEntityInstance(string entitySource, KeyColumn[] keyColumns, string[] columnList);

        /// <summary>
        /// Here keyColumns and outputColumnList are bare column names, not KeyColumn values,
        /// because they name the columns a whole table returns.
        /// </summary>
        DataSet GetEntityInstancesTable(string entitySource, string[] keyColumns, string[] outputColumnList, string filterText, bool fillSchema, int topReturnRows);

        object GetAttributeValue(string entitySource, KeyColumn[] keyColumns, string attributeSource);

        bool ExistsEntityInstance(string entitySource, KeyColumn[] keyColumns);

        /// <summary>
        /// This overload takes a column to find as well as keys, and returns an int instead of the
        /// bool above.
        /// </summary>
        int ExistsEntityInstance(string entitySource, EntityColumn columnToFind, KeyColumn[] keyColumns);


        EntityOutputColumn[] AddEntity(
                            string entitySource,
                            EntityColumn[] addColumns,
                            KeyColumn[] keyColumns,
                            EntityAutoColumn[] autoColumns);

        EntityOutputColumn[] UpdateEntity(
                            string entSource,
                            EntityColumn[] updateColumns,
                            KeyColumn[] keyColumns,
                            EntityAutoColumn[] autoColumns);

        bool DeleteEntity(
                         string entSource,
                         KeyColumn[] keyColumns);
    }
}
