/*
 * Supplies a SQL Server script that drops the same six helper procedures CreateStoreProcedure
 * drops, but does not recreate them.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.SqlServer
{
    using Prirenor.DA.Defs;
    using Prirenor.Metadata.Entities;
    using Prirenor.Metadata.Entities.Enum;
    using HtmlAgilityPack;
    using Newtonsoft.Json;

    class DropStoreProcedure : ISentenceBuilder
    {
        public string GetScript()
        {
            // Each DROP is guarded by IF EXISTS on sysobjects filtered to procedures, so missing
            // procedures are skipped. With no GO line, all the statements run as one batch.
            return @"IF EXISTS (SELECT * FROM sysobjects WHERE id = object_id(N'[SPBA_DPLY_CREATEFACTINDEX]') AND OBJECTPROPERTY(id, N'IsProcedure') = 1)
                    DROP PROCEDURE [SPBA_DPLY_CREATEFACTINDEX] 
                    IF EXISTS (SELECT * FROM sysobjects WHERE id = object_id(N'[SPBA_DB_UNIQUEGUIDKEY]') AND OBJECTPROPERTY(id, N'IsProcedure') = 1)
                    DROP PROCEDURE [SPBA_DB_UNIQUEGUIDKEY] 
                    IF EXISTS (SELECT * FROM sysobjects WHERE id = object_id(N'[SPBA_DB_CREATETABLE]') AND OBJECTPROPERTY(id, N'IsProcedure') = 1)
                    DROP PROCEDURE [SPBA_DB_CREATETABLE] 
                    IF EXISTS (SELECT * FROM sysobjects WHERE id = object_id(N'[SPBA_DB_CREATECOLUMN]') AND OBJECTPROPERTY(id, N'IsProcedure') = 1)
                    DROP PROCEDURE [SPBA_DB_CREATECOLUMN]
                    IF EXISTS (SELECT * FROM sysobjects WHERE id = object_id(N'[SPBA_DB_CREATEPRIMARYKEY]') AND OBJECTPROPERTY(id, N'IsProcedure') = 1)
                    DROP PROCEDURE [SPBA_DB_CREATEPRIMARYKEY]
                    IF EXISTS (SELECT * FROM sysobjects WHERE id = object_id(N'[SPBA_DPLY_REMOVEBUSINESSKEYS]') AND OBJECTPROPERTY(id, N'IsProcedure') = 1)
                    DROP PROCEDURE[SPBA_DPLY_REMOVEBUSINESSKEYS]";
        }
    }
}
