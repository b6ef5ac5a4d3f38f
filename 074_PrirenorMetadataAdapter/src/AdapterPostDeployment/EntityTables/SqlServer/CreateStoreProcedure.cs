/*
 * Supplies one SQL Server script that drops and recreates six helper procedures called by the
 * statements that BusinessKeyScript, FactScript and TableScript build. The drops come first and
 * each is guarded by IF EXISTS. GO lines split the rest into batches, because T-SQL requires
 * CREATE PROCEDURE to begin its own batch. Each created procedure checks the catalog before it
 * acts, so calling it again against an existing object either does nothing or runs an update.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.SqlServer
{
    using System.Linq;
    using Prirenor.DA.Defs;
    using Prirenor.Metadata.Entities;
    using Prirenor.Metadata.Entities.Enum;
    using HtmlAgilityPack;
    using Newtonsoft.Json;

    /// <summary>
    /// An ISentenceBuilder whose script is fixed and takes no entity data.
    /// </summary>
    class CreateStoreProcedure : ISentenceBuilder
    {
        /// <summary>
        /// SPBA_DPLY_CREATEFACTINDEX calls SPBA_EM_CREATEFACTINDEX, with 0 as the third argument,
        /// only when no index named like the table plus _F covers the column. SPBA_DB_UNIQUEGUIDKEY
        /// calls SPBA_DB_CREATEGUIDUK only when the table lacks a constraint named the table plus
        /// _UKG. SPBA_DB_CREATEPRIMARYKEY runs the given ALTER TABLE only when dbo has no primary
        /// key on the table. It then calls SPBA_DB_FIXPKNAME whenever a primary key exists,
        /// including one it has just created.
        /// </summary>
        public string GetScript()
        {
            // SPBA_DB_CREATETABLE runs the table script when the table is missing from dbo, then
            // runs the primary key step when vwBA_Sync_AllPKeys lists no key for it.
            // SPBA_DB_CREATECOLUMN runs the add script for a missing column and the update script
            // for an existing one. On add, the optional default runs as 'exec ' plus its text; on
            // update, the optional default runs as given. SPBA_DPLY_REMOVEBUSINESSKEYS uses a
            // cursor to drop each index whose name starts with the table name and _EK. When
            // @pkTableName is given, it also drops that table's primary key constraint.
            return @"
                    IF EXISTS (SELECT * FROM sysobjects WHERE id = object_id(N'[SPBA_DPLY_CREATEFACTINDEX]') AND OBJECTPROPERTY(id, N'IsProcedure') = 1)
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
                    DROP PROCEDURE [SPBA_DPLY_REMOVEBUSINESSKEYS]
                   GO
                    CREATE PROCEDURE SPBA_DPLY_CREATEFACTINDEX ( @table_name nvarchar(384), @indexColumn varchar(1000) ) AS 
                    IF NOT EXISTS(SELECT 1 FROM VWBA_SYNC_ALLINDEXCOLUMNS WHERE TABLE_NAME = @table_name AND COLUMN_NAME = @indexColumn AND INDEX_NAME LIKE @table_name + '_F%')
                    BEGIN
	                     EXEC SPBA_EM_CREATEFACTINDEX @table_name, @indexColumn, 0
                    END
                   GO
                    CREATE PROCEDURE SPBA_DB_UNIQUEGUIDKEY ( @table_name nvarchar(384), @guidcolumn varchar(1000),  @idColumnName varchar(1000) ) AS 
                    IF NOT EXISTS(SELECT 1 FROM vwBA_Sync_AllUKeys where TABLE_NAME = @table_name and CONSTRAINT_NAME = @table_name + '_UKG')
                    BEGIN
	                     EXEC SPBA_DB_CREATEGUIDUK @table_name, @guidcolumn, @idColumnName
                    END
                   GO
                    CREATE PROCEDURE SPBA_DB_CREATEPRIMARYKEY ( @table_name nvarchar(384), @primaryKeyScript varchar(1000) ) AS     
                    IF (SELECT count(1) FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE CONSTRAINT_TYPE = 'PRIMARY KEY' AND TABLE_NAME = @table_name AND TABLE_SCHEMA ='dbo' ) = 0
                        BEGIN
                            EXECUTE (@primaryKeyScript)
                        END
                    IF (SELECT count(1) FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE CONSTRAINT_TYPE = 'PRIMARY KEY' AND TABLE_NAME = @table_name AND TABLE_SCHEMA ='dbo' ) > 0
                       BEGIN
                            EXEC SPBA_DB_FIXPKNAME @table_name
                        END         
                  GO
                   CREATE PROCEDURE SPBA_DB_CREATETABLE ( @table_name nvarchar(384), @tableScript varchar(1000), @primaryKeyScript varchar(1000) ) AS
				   declare
				   @tablenameForPk nvarchar(400)
				   begin
				   set @tablenameForPk='dbo.'+ @table_name;
                   IF NOT EXISTS(select 1 from INFORMATION_SCHEMA.TABLES where TABLE_NAME = @table_name and TABLE_SCHEMA='dbo') 
                   BEGIN
                       EXECUTE (@tableScript) 
                   END
                   IF NOT EXISTS(select 1 from vwBA_Sync_AllPKeys where TABLE_NAME = @table_name and TABLE_SCHEMA='dbo') 
                   BEGIN
                       EXECUTE SPBA_DB_CREATEPRIMARYKEY @tablenameForPk, @primaryKeyScript
                   END
				   END;
                   GO
                   CREATE PROCEDURE SPBA_DB_CREATECOLUMN ( @tableName nvarchar(384), @columnName nvarchar(384), @columnScript varchar(1000), @columnUpdateScript varchar(1000), @columnDefault varchar(1000) = null,  @columnDefaultUpdate varchar(1000) = null) AS
                   IF NOT EXISTS(select 1 from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = upper(@tableName) and COLUMN_NAME = @columnName) 
                   BEGIN
                       EXECUTE (@columnScript) 
                   IF(@columnDefault is not null)
                       exec( 'exec ' + @columnDefault )
                   END
                   ELSE
                   BEGIN
                     EXECUTE (@columnUpdateScript)
                     IF(@columnDefaultupdate is not null)
                       exec( @columnDefaultupdate )
                   END
                   GO
                  CREATE PROCEDURE SPBA_DPLY_REMOVEBUSINESSKEYS ( @indexTableName nvarchar(384), @pkTableName nvarchar(384) = null ) AS
                    DECLARE @cursorIndexes CURSOR,
                            @script varchar(500),
                            @pkName varchar(200)

                        SET @cursorIndexes = CURSOR FOR
                                            select distinct 'DROP INDEX ' + INDEX_NAME  + ' ON '  + @indexTableName + ';' script
                                            from vwBA_Sync_AllIndexes
                                            where TABLE_NAME = @indexTableName  
                                            and  INDEX_NAME like @indexTableName + '_EK%'

                        OPEN @cursorIndexes
                        FETCH NEXT FROM @cursorIndexes INTO @script
                        WHILE @@FETCH_STATUS = 0
                        BEGIN
                            EXEC ( @script )
                            FETCH NEXT FROM @cursorIndexes INTO @script
                        END
                        
                        CLOSE @cursorIndexes
                        DEALLOCATE @cursorIndexes
                        
                        IF @pkTableName is not null
                        BEGIN
                            select @pkName = x.PK_NAME FROM ( select distinct PK_NAME from vwBA_Sync_AllPKeys where table_name = @pkTableName ) AS x  
                            if @pkName is not null
                            BEGIN
                                SET @script = 'ALTER TABLE ' + @pkTableName + ' DROP CONSTRAINT ' + @pkName  
                                EXEC ( @script )
                            END
						END";
        }
    }
}
