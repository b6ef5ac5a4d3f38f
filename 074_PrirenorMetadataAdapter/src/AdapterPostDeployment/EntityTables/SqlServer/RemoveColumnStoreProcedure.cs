/*
 * Supplies the CREATE PROCEDURE text for SPBA_DPLY_REMOVECOLUMN, which retires a SQL Server column
 * without deleting its data. The procedure drops the column's indexes, makes the column nullable
 * and renames it under a timestamped name. Because the text creates the procedure fresh, the
 * procedure must not already exist when it runs.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.SqlServer
{
    internal class RemoveColumnStoreProcedure : ISentenceBuilder
    {
        /// <summary>
        /// The index cursor joins the legacy sysindexes, sysindexkeys and syscolumns views, matches
        /// table and column names case-insensitively and drops every index that includes the
        /// column. This step comes first because SQL Server rejects ALTER COLUMN on a column that
        /// an index depends on.
        /// </summary>
        public string GetScript()
        {
            // The type text is rebuilt from sys.columns so that only nullability changes: nvarchar
            // with max_length 100 bytes becomes nvarchar(50), -1 becomes MAX, decimal keeps
            // (precision,scale) and other types get no suffix. The new name is the first 13
            // characters of the column, then getdate in style 20 with dashes and colons removed
            // and the space turned into an underscore (yyyymmdd_hhmiss), then an underscore and a
            // counter from 0. For example, CustomerAccountNumber becomes CustomerAccou plus the
            // stamp plus _0, or _1 if that name is taken. sp_rename runs only when the original
            // column exists.
            return @"
                    CREATE PROCEDURE SPBA_DPLY_REMOVECOLUMN ( @tableName nvarchar(384), @columnName nvarchar(384) ) AS
                    DECLARE @cursorIndexes CURSOR,
                            @script varchar(500),
                            @newColumnPreffix varchar(100),
                            @newColumnName varchar(100),
							@dataType varchar(100),
                            @l_rep int

                        SET @cursorIndexes = CURSOR FOR
                                            select distinct 'DROP INDEX ' + i.name  + ' ON '  + object_name( i.id ) + ';' script
                                            from sysindexes i, sysindexkeys ik, syscolumns c
                                            where (ik.id = i.id)  and  (ik.indid = i.indid)	and  (c.id = ik.id)  and  (c.colid = ik.colid) 
                                            and UPPER(object_name( i.id )) = UPPER(@tableName)                    
											and  UPPER(c.name) = UPPER( @columnName)

                        OPEN @cursorIndexes
                        FETCH NEXT FROM @cursorIndexes INTO @script
                        WHILE @@FETCH_STATUS = 0
                        BEGIN
                            EXEC ( @script )
                            FETCH NEXT FROM @cursorIndexes INTO @script
                        END
               
                        CLOSE @cursorIndexes
                        DEALLOCATE @cursorIndexes
                    
					    --Set column as null, to avoid future problems
						select @dataType = t.name + CASE WHEN t.name IN ('char', 'varchar','nchar','nvarchar','binary','varbinary') THEN '('+
                                                    CASE WHEN c.max_length=-1 THEN 'MAX'
                                                         ELSE CONVERT(VARCHAR(4),
                                                                      CASE WHEN t.name IN ('nchar','nvarchar')
                                                                      THEN  c.max_length/2 ELSE c.max_length END )
                                                         END +')'
                                       			 WHEN t.name IN ('decimal','numeric')
                                                         THEN '('+ CONVERT(VARCHAR(4),c.precision)+','
                                                                 + CONVERT(VARCHAR(4),c.Scale)+')'
                                                         ELSE '' END
                                       FROM sys.columns c INNER JOIN sys.types t ON c.user_type_id = t.user_type_id
                                       WHERE c.object_id = OBJECT_ID(@tableName) and c.name = @columnName
										
						IF ( select count(*) from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = upper(@tableName) and COLUMN_NAME = @columnName ) > 0
                        BEGIN
                          select @script = 'alter table ' + @tableName + ' alter column ' + @columnName + ' ' + @dataType + ' null'
						  EXEC ( @script ) 
                        END

                        select @l_rep = 0
                        select @newColumnPreffix = substring(@columnName, 1, 13) + replace(replace(replace(CONVERT(varchar, getdate(),20),'-',''),':',''),' ','_') + '_'
                        select @newColumnName = @newColumnPreffix + CONVERT(varchar, @l_rep)

                        WHILE ( select count(*) from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = upper(@tableName) and COLUMN_NAME = @newColumnName ) > 0
                        BEGIN
                          select @l_rep = @l_rep + 1
                          select @newColumnName = @newColumnPreffix + CONVERT(varchar, @l_rep)
                        END                    

                        IF ( select count(*) from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = upper(@tableName) and COLUMN_NAME = @columnName ) > 0
                        BEGIN
                          select @script = @tableName + '.' + @columnName
                          EXEC sp_rename @script, @newColumnName, 'COLUMN'
                        END
            ";
        }
    }
}
