/*
 * Supplies the CREATE PROCEDURE text for SPBA_DPLY_REMOVETABLE. The procedure retires a SQL Server
 * table by stripping its constraints and indexes and renaming it to a timestamped name, so its
 * rows stay in the database.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.SqlServer
{
    internal class RemoveTableStoreProcedure : ISentenceBuilder
    {
        /// <summary>
        /// The constraint cursor covers primary key, default, check, foreign key and unique
        /// constraints whose parent is the named table, matched case-insensitively. Foreign keys in
        /// other tables that point at this table are not in this set.
        /// </summary>
        public string GetScript()
        {
            // Indexes are collected by joining sysindexes with its keys and columns, so DISTINCT
            // keeps one DROP per index however many columns it has. The renamed table takes the
            // first 13 characters of the name, the getdate style 20 stamp as yyyymmdd_hhmiss, an
            // underscore and a counter from 0. For example, ProjectMilestones becomes
            // ProjectMilest plus the stamp plus _0, or _1 if a table already has that name. The
            // rename is skipped when INFORMATION_SCHEMA.TABLES lists no table under the given
            // name.
            return @"
                    CREATE PROCEDURE SPBA_DPLY_REMOVETABLE ( @tableName nvarchar(384) ) AS
                    DECLARE @cursorConstraints CURSOR,
                            @cursorIndexes CURSOR,
                            @script varchar(500),
                            @newTablePreffix varchar(100),
                            @newTableName varchar(100),
                            @l_rep int

                        --Remove table dependencies
                        SET @cursorConstraints = CURSOR FOR
                                                 SELECT 'ALTER TABLE ' + object_name( dc.parent_object_id ) + ' DROP CONSTRAINT '  + dc.name + ';' script
                                                 from sys.objects dc where type in ('PK','D','C','F','UQ') and type_desc LIKE '%CONSTRAINT'
                                                 and UPPER(object_name( dc.parent_object_id )) = UPPER(@tableName)

                        SET @cursorIndexes = CURSOR FOR
                                            select distinct 'DROP INDEX ' + i.name  + ' ON '  + object_name( i.id ) + ';' script
                                            from sysindexes i, sysindexkeys ik, syscolumns c
                                            where (ik.id = i.id)  and  (ik.indid = i.indid)	and  (c.id = ik.id)  and  (c.colid = ik.colid) 
                                            and UPPER(object_name( i.id )) = UPPER(@tableName)                    

                        --Cursors cant be executed at the same time, because some indexes are deleted when constraint is deleted

                        OPEN @cursorConstraints
                        FETCH NEXT FROM @cursorConstraints INTO @script
                        WHILE @@FETCH_STATUS = 0
                        BEGIN
                            EXEC ( @script )
                            FETCH NEXT FROM @cursorConstraints INTO @script
                        END
               
                        CLOSE @cursorConstraints
                        DEALLOCATE @cursorConstraints


                        OPEN @cursorIndexes
                        FETCH NEXT FROM @cursorIndexes INTO @script
                        WHILE @@FETCH_STATUS = 0
                        BEGIN
                            EXEC ( @script )
                            FETCH NEXT FROM @cursorIndexes INTO @script
                        END
               
                        CLOSE @cursorIndexes
                        DEALLOCATE @cursorIndexes
                    
                        select @l_rep = 0
                        select @newTablePreffix = substring(@tableName, 1, 13) + replace(replace(replace(CONVERT(varchar, getdate(),20),'-',''),':',''),' ','_') + '_'
                        select @newTableName =  @newTablePreffix + CONVERT(varchar, @l_rep)

                        WHILE ( select count(*) from INFORMATION_SCHEMA.TABLES where TABLE_NAME = @newTableName ) > 0
                        BEGIN
                          select @l_rep = @l_rep + 1
                          select @newTableName =  @newTablePreffix + CONVERT(varchar, @l_rep)
                        END   
                       
                        IF ( select count(*) from INFORMATION_SCHEMA.TABLES where TABLE_NAME = @tableName ) > 0
                        BEGIN
                          exec sp_rename @tableName, @newTableName
                        END";
        }
    }
}
