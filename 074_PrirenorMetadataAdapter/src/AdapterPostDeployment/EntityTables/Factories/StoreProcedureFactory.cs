/*
 * Hands out per-provider builders for the SQL that manages deployment stored procedures: creating
 * the table and column removal procedures, dropping those two, and creating or dropping a further
 * procedure. Each method switches on the provider and returns a new SqlServer or Oracle builder,
 * or null for any other provider. The SQL Server removal builders emit a bare CREATE PROCEDURE,
 * which fails when a procedure of that name already exists. On such a database the text from
 * GetScriptDropRemoveStoredProcedures has to run before them.
 */
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Factories
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class StoreProcedureFactory : IScriptFactory
    {
        /// <summary>
        /// Returns the builder whose SQL Server text creates the SPBA_DPLY_REMOVETABLE procedure,
        /// not a statement that removes a table directly.
        /// </summary>
        public ISentenceBuilder GetScriptRemoveTableStoreProcedure(EProviderType providerType)
        {
            switch (providerType)
            {
                case EProviderType.SqlServer:
                    return new SqlServer.RemoveTableStoreProcedure();
                case EProviderType.Oracle:
                    return new Oracle.RemoveTableStoreProcedure();
            }

            return null;
        }

        /// <summary>
        /// Likewise returns the builder that creates SPBA_DPLY_REMOVECOLUMN.
        /// </summary>
        public ISentenceBuilder GetScriptRemoveColumnStoreProcedure(EProviderType providerType)
        {
            switch (providerType)
            {
                case EProviderType.SqlServer:
                    return new SqlServer.RemoveColumnStoreProcedure();
                case EProviderType.Oracle:
                    return new Oracle.RemoveColumnStoreProcedure();
            }

            return null;
        }

        public ISentenceBuilder GetScriptDropRemoveStoredProcedures(EProviderType providerType)
        {
            switch (providerType)
            {
                case EProviderType.SqlServer:
                    return new SqlServer.DropRemoveStoredProcedures();
                case EProviderType.Oracle:
                    return new Oracle.DropRemoveStoredProcedures();
            }

            return null;
        }

        public ISentenceBuilder GetScriptCreateStoreProcedure(EProviderType providerType)
        {
            switch (providerType)
            {
                case EProviderType.SqlServer:
                    return new SqlServer.CreateStoreProcedure();
                case EProviderType.Oracle:
                    return new Oracle.CreateStoreProcedure();
            }

            return null;
        }

        public ISentenceBuilder GetScriptDeleteStoreProcedure(EProviderType providerType)
        {
            switch (providerType)
            {
                case EProviderType.SqlServer:
                    return new SqlServer.DropStoreProcedure();
                case EProviderType.Oracle:
                    return new Oracle.DropStoreProcedure();
            }

            return null;
        }
    }
}
