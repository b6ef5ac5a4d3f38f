/*
 * Defines schema operations run against a caller-supplied IDataProvider: creating and deleting an
 * identity constraint, renaming a column or table, and checking whether a column exists. Because
 * the provider is passed on each call, the caller decides which connection these run on.
 */
using PrireNor.Util;
using Prirenor.DA;
using PrireNor.Configuration;
using Prirenor.DA.Defs;
using Prirenor.Expression;
using Prirenor.Injection;

namespace PrireNor.EntityManager.DA
{
    public interface IDatabaseServices
    {
        void CreateIdentityConstraint(IDataProvider dataProvider, string tableName, string identityColumn);
        void DeleteIdentityConstraint(IDataProvider dataProvider, string tableName);
        void RenameColumn(IDataProvider dataProvider, string sOldColumn, string sNewColumn, string sTable);
        void RenameTable(IDataProvider dataProvider, string oldTableName, string newTableName);
        bool ExistColumn(IDataProvider _dataProvider, string tableName, string columnName);
    }
}
