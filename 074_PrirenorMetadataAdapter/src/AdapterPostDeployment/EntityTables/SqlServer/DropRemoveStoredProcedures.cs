/*
 * Produces SQL Server text that drops SPBA_DPLY_REMOVETABLE and SPBA_DPLY_REMOVECOLUMN when they
 * exist. GO is a client batch separator, not T-SQL, so the text needs a runner that splits on it.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.SqlServer
{
    internal class DropRemoveStoredProcedures : ISentenceBuilder
    {
        public string GetScript()
        {
            return @"IF EXISTS (SELECT * FROM sysobjects WHERE id = object_id(N'[SPBA_DPLY_REMOVETABLE]') AND OBJECTPROPERTY(id, N'IsProcedure') = 1)
                    DROP PROCEDURE[SPBA_DPLY_REMOVETABLE]
                    GO
                    IF EXISTS (SELECT * FROM sysobjects WHERE id = object_id(N'[SPBA_DPLY_REMOVECOLUMN]') AND OBJECTPROPERTY(id, N'IsProcedure') = 1)
                    DROP PROCEDURE[SPBA_DPLY_REMOVECOLUMN]";
        }
    }
}
