/*
 * Returns the DDL that installs the helper procedures called by the other scripts in this
 * namespace: fact indexes, GUID constraints, primary keys, tables, columns and business-key
 * removal. Each procedure checks the data dictionary before acting, so rerunning a deployment
 * leaves existing objects alone or adjusts them instead of failing. Every procedure is declared
 * AUTHID CURRENT_USER, so the USER_ views and dynamic SQL it runs act on the caller's schema.
 */
using System;
using System.Linq;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Oracle
{
    /// <summary>
    /// It use create store procedures
    /// </summary>
    internal class CreateStoreProcedure : ISentenceBuilder
    {
        /// <summary>
        /// Create store procedure
        /// </summary>
        public string GetScript()
        {
            // SPBA_DPLY_CREATEFACTINDEX creates an index only when no TABLE_F% index already
            // covers the column. SPBA_DPLY_CREATEGUIDCONST always sets the GUID default and adds
            // the TABLE_CKG check and TABLE_UKG unique constraints only when they are absent.
            // SPBA_DB_CREATEPRIMARYKEY executes its script only when the table has no primary key
            // and the script is non-null. It then applies SPBA_DB_FIXPKNAME whenever a key exists.
            // SPBA_DB_CREATETABLE creates the table only if USER_TABLES lacks it but always calls
            // SPBA_DB_CREATEPRIMARYKEY, so reruns can still add a missing key.
            var script = @" CREATE OR REPLACE PROCEDURE SPBA_DPLY_CREATEFACTINDEX ( tableName varchar2, indexColumn varchar2 ) AUTHID CURRENT_USER AS
                   l_cnt PLS_INTEGER;
                   BEGIN 
                       SELECT COUNT(*) INTO l_cnt
                       FROM VWBA_SYNC_ALLINDEXCOLUMNS WHERE TABLE_NAME = UPPER(tableName) AND COLUMN_NAME = UPPER(indexColumn) AND INDEX_NAME LIKE UPPER(tableName) || '_F%';
                       IF ( l_cnt = 0 ) THEN 
                               SPBA_EM_CREATEFACTINDEX (tableName, indexColumn, 0);
                        END IF;
                   END;
                   GO
                   CREATE OR REPLACE PROCEDURE SPBA_DPLY_CREATEGUIDCONST ( tableName varchar2, guidColumnName varchar2, idColumnName varchar2 ) AUTHID CURRENT_USER AS
                   l_cnt PLS_INTEGER;
                   BEGIN 
                       SPBA_DB_CREATEGUIDDEFAULT(tableName, guidColumnName);
                       SELECT COUNT(*) INTO l_cnt FROM USER_CONSTRAINTS WHERE constraint_type = 'C'  and  constraint_name = (upper(tableName) || '_CKG');
                       IF l_cnt = 0 THEN
                           SPBA_DB_CREATEGUIDFORMATCK(tableName, guidColumnName);
                       END IF;
                       SELECT COUNT(*) INTO l_cnt FROM USER_CONSTRAINTS WHERE constraint_type = 'U'  and  constraint_name = (upper(tableName) || '_UKG');
                       IF l_cnt = 0 THEN
                           SPBA_DB_CREATEGUIDUK(tableName, guidColumnName, idColumnName);
                       END IF;
                  END;    
                   GO
                   CREATE OR REPLACE PROCEDURE SPBA_DB_CREATEPRIMARYKEY ( tableName varchar2, primaryKeyScript varchar2 ) AUTHID CURRENT_USER AS
                   l_cnt PLS_INTEGER;
                   BEGIN 
                       SELECT COUNT(*) INTO l_cnt FROM USER_CONSTRAINTS WHERE TABLE_NAME = upper(tableName) AND CONSTRAINT_TYPE = 'P';
                       IF (l_cnt = 0 AND primaryKeyScript IS NOT null) THEN 
                               EXECUTE IMMEDIATE primaryKeyScript;
                       END IF;
                       SELECT COUNT(*) INTO l_cnt FROM USER_CONSTRAINTS WHERE TABLE_NAME = upper(tableName) AND CONSTRAINT_TYPE = 'P';
                       IF (l_cnt > 0) THEN 
                               SPBA_DB_FIXPKNAME (tableName);
                       END IF;
                   END;
                   GO
                   CREATE OR REPLACE PROCEDURE SPBA_DB_CREATETABLE ( tableName varchar2, tableScript varchar2, primaryKeyScript varchar2 ) AUTHID CURRENT_USER AS
                   l_cnt PLS_INTEGER;
                   BEGIN 
                      SELECT COUNT(*) INTO l_cnt 
                      FROM USER_TABLES 
                      WHERE TABLE_NAME = upper(tableName) ;
                       IF ( l_cnt = 0 ) THEN 
                               EXECUTE IMMEDIATE tableScript; 
                        END IF;
                        SPBA_DB_CREATEPRIMARYKEY(tableName, primaryKeyScript);
                   END;
                   GO
                   CREATE OR REPLACE PROCEDURE SPBA_DB_CREATECOLUMN ( tableName varchar2, columnName varchar2, dataType varchar2, columnScript varchar2, columnUpdateScript varchar2, columnDefault varchar2 default null, columnDefaultUpdate varchar2 default null ) AUTHID CURRENT_USER AS
                   l_cnt PLS_INTEGER;
                   BEGIN 
                       SELECT COUNT(*) INTO l_cnt 
                       FROM USER_TAB_COLUMNS 
                       WHERE TABLE_NAME = upper(tableName) AND COLUMN_NAME = columnName;
                       IF ( l_cnt = 0 )
                       THEN 
                           EXECUTE IMMEDIATE columnScript; 
                           IF(columnDefault is not null) THEN
                               EXECUTE IMMEDIATE replace('begin {0}; end;','{0}', columnDefault );
                           END IF;
                       ELSE
                           IF(columnUpdateScript is not null) THEN
                               EXECUTE IMMEDIATE columnUpdateScript;
                           END IF;
                           IF(columnDefaultUpdate is not null) THEN
                               EXECUTE IMMEDIATE replace('begin {0} end;','{0}', columnDefaultUpdate );
                           END IF;
                       END IF;
                       IF (UPPER(dataType) = 'CLOB' OR UPPER(dataType) = 'BLOB' OR UPPER(dataType) = 'NCLOB' OR UPPER(dataType) = 'NBLOB')
                       THEN
                           SELECT COUNT(1) INTO l_cnt FROM user_tablespaces WHERE tablespace_name = 'BIZAGILOBS';
                           IF (l_cnt = 1)
                           THEN                
                               EXECUTE IMMEDIATE replace(replace('ALTER TABLE {0} MOVE LOB({1}) STORE AS (TABLESPACE BIZAGILOBS) ', '{0}', tableName), '{1}', columnName);
                           END IF ;
                       END IF;
                   END;
                    GO
                    
                   CREATE OR REPLACE PROCEDURE SPBA_DPLY_REMOVEBUSINESSKEYS ( indexTableName varchar2, pkTableName varchar2 default null ) AUTHID CURRENT_USER AS
                   TYPE EmpCurTyp IS REF CURSOR;  
                   script varchar2(500);
                   pkName varchar2(100);
                   cursorIndexes EmpCurTyp;
                   BEGIN              
                      OPEN cursorIndexes FOR                      
                              select distinct 'DROP INDEX ' || INDEX_NAME as script
                              from vwBA_Sync_AllIndexes 
                              where UPPER(TABLE_NAME) = UPPER(indexTableName)
                              AND INDEX_NAME like indexTableName || '_EK%';
                       
                       LOOP
                          FETCH cursorIndexes INTO script;
                          EXIT WHEN cursorIndexes%NOTFOUND;
                          EXECUTE IMMEDIATE script;
                       END LOOP;
                       CLOSE cursorIndexes;   
                      
					   IF pkTableName IS NOT NULL then 
                            BEGIN
                                SELECT distinct PK_NAME INTO pkName FROM vwBA_Sync_AllPKeys where UPPER(table_name) = UPPER(pkTableName);
                                EXCEPTION WHEN NO_DATA_FOUND THEN pkName := NULL;
                            END;
                            IF pkName IS NOT NULL then
                                script := 'ALTER TABLE ' || pkTableName || ' DROP CONSTRAINT ' || pkName;  
                                EXECUTE IMMEDIATE script;
                            END IF;
						END IF;
                   END;".Replace(Environment.NewLine, " ");

            // In the returned batch, SPBA_DB_CREATECOLUMN handles a missing column by running
            // columnScript and then columnDefault. For an existing column it runs
            // columnUpdateScript and columnDefaultUpdate, skipping NULL arguments. LOB-typed
            // columns move to a dedicated LOB tablespace when it exists.
            // SPBA_DPLY_REMOVEBUSINESSKEYS upper-cases table names but matches index names against
            // indexTableName as given, so callers pass it upper-cased. It drops the primary key
            // only when pkTableName is supplied and a key is found. Newlines have become spaces,
            // so the GO separators remain inline tokens between procedures.
            return script;
        }
    }
}
