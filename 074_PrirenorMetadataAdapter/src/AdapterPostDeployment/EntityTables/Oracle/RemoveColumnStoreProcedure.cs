/*
 * Supplies the Oracle DDL for SPBA_DPLY_REMOVECOLUMN, a procedure that retires a column by
 * renaming it rather than dropping it.
 */
using System.Linq;
using Prirenor.DA.Defs;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Enum;
using HtmlAgilityPack;
using Newtonsoft.Json;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Oracle
{
    class RemoveColumnStoreProcedure : ISentenceBuilder
    {
        /// <summary>
        /// Because the text is CREATE OR REPLACE, running it again replaces the existing procedure.
        /// </summary>
        public string GetScript()
        {
            // The procedure first drops each index that all_ind_columns lists for the table and
            // column. If USER_TAB_COLUMNS reports NULLABLE = 'N', it then makes the column
            // nullable so inserts that omit the column still succeed. The new name is the first 13
            // characters of the column, a YYYYMMDD_HH24MISS stamp of sysdate, an underscore and a
            // counter. The loop raises the counter from 0 until no column has that name, and the
            // name is 30 characters while the counter has one digit. The rename runs only if the
            // original column is still present. AUTHID CURRENT_USER runs the dynamic SQL with the
            // caller's rights.
            return @"CREATE OR REPLACE PROCEDURE SPBA_DPLY_REMOVECOLUMN ( tableName varchar2, columnName varchar2  ) AUTHID CURRENT_USER AS
                   TYPE EmpCurTyp IS REF CURSOR;  
                   script varchar2(500);
                   NewColumnPreffix varchar2(100);
                   NewColumnName varchar2(100);
                   cursorIndexes EmpCurTyp;
                   l_cnt PLS_INTEGER;
                   l_rep PLS_INTEGER;
                   BEGIN 
                                        
                      OPEN cursorIndexes FOR                      
                              select distinct 'DROP INDEX ' || index_name as script
                              from all_ind_columns where UPPER(table_name) = UPPER(tableName)
                              AND UPPER(column_name) = UPPER(columnName);
                       
                       LOOP
                          FETCH cursorIndexes INTO script;
                          EXIT WHEN cursorIndexes%NOTFOUND;
                          EXECUTE IMMEDIATE script;
                       END LOOP;
                       CLOSE cursorIndexes;   
                      
                       --Set column as null
                       SELECT COUNT(*) INTO l_cnt FROM USER_TAB_COLUMNS WHERE TABLE_NAME = UPPER(tableName) AND COLUMN_NAME = UPPER(columnName) AND NULLABLE = 'N';
                       IF ( l_cnt > 0 ) THEN 
                          script := 'alter table ' || tableName || ' modify (' || columnName || ' null)';
                          EXECUTE IMMEDIATE script;
                       END IF;  
                       
                       NewColumnPreffix := substr(columnName,1,13) || TO_CHAR(sysdate,'YYYYMMDD_HH24MISS') || '_';
                       l_rep := 0;
                       LOOP
                          NewColumnName :=  NewColumnPreffix || TO_CHAR(l_rep);
                          SELECT COUNT(*) INTO l_cnt FROM USER_TAB_COLUMNS WHERE TABLE_NAME = upper(tableName) AND COLUMN_NAME = upper(NewColumnName);
                          EXIT WHEN l_cnt = 0;
                          l_rep := l_rep + 1;
                       END LOOP;

                       SELECT COUNT(*) INTO l_cnt FROM USER_TAB_COLUMNS WHERE TABLE_NAME = upper(tableName) AND COLUMN_NAME = upper(columnName);
                       IF ( l_cnt > 0 ) THEN 
                               script := 'alter table ' || tableName || ' rename column ' || columnName || ' to ' || NewColumnName;
                               EXECUTE IMMEDIATE script;  
                       END IF;  

                   END; ";
        }
    }
}
