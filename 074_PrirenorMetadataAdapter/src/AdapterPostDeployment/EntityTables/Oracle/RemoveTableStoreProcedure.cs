/*
 * Returns the DDL for SPBA_DPLY_REMOVETABLE, which retires a table without discarding its rows.
 * The procedure drops every constraint and index on the table, then renames the table to an unused
 * timestamped name.
 */
using System.Linq;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Oracle
{
    /// <summary>
    /// It use store procedure SPBA_DPLY_REMOVETABLE defined below for reverse delete of table
    /// </summary>
    internal class RemoveTableStoreProcedure : ISentenceBuilder
    {
        /// <summary>
        /// Create store procedure
        /// </summary>
        public string GetScript()
        {
            // The new name is built from the first 13 characters of tableName, the current time as
            // YYYYMMDD_HH24MISS, an underscore and a counter. The counter starts at 0 and rises
            // until USER_TABLES has no such name, so for a long name and counter 0 the result is
            // 13 + 15 + 1 + 1 = 30 characters. The rename runs only if the table still exists.
            var script = @"
               CREATE OR REPLACE PROCEDURE SPBA_DPLY_REMOVETABLE ( tableName varchar2 ) AUTHID CURRENT_USER AS
                   TYPE EmpCurTyp IS REF CURSOR;  
                   script varchar2(500);
                   NewTablePreffix varchar2(100);
                   NewTableName varchar2(100);
                   cursorConstraints EmpCurTyp;
                   cursorIndexes EmpCurTyp;
                   l_cnt PLS_INTEGER;
                   l_rep PLS_INTEGER;
                   BEGIN 
                             
                       OPEN cursorConstraints FOR 
                              SELECT 'ALTER TABLE ' || table_name || ' DROP CONSTRAINT ' || constraint_name as script
                              from all_constraints where UPPER(table_name) = UPPER(tableName);    
                       LOOP
                          FETCH cursorConstraints INTO script;
                          EXIT WHEN cursorConstraints%NOTFOUND;
                          EXECUTE IMMEDIATE script;
                       END LOOP;
                       CLOSE cursorConstraints;
                   
                      OPEN cursorIndexes FOR                      
                              select distinct 'DROP INDEX ' || index_name as script
                              from all_indexes where UPPER(table_name) = UPPER(tableName);
                       
                       LOOP
                          FETCH cursorIndexes INTO script;
                          EXIT WHEN cursorIndexes%NOTFOUND;
                          EXECUTE IMMEDIATE script;
                       END LOOP;
                       CLOSE cursorIndexes;   
                      
                       NewTablePreffix := substr(tableName,1,13) || TO_CHAR(sysdate,'YYYYMMDD_HH24MISS') || '_';
                       l_rep := 0;
                       LOOP
                          NewTableName := NewTablePreffix || TO_CHAR(l_rep);
                          SELECT COUNT(*) INTO l_cnt FROM USER_TABLES WHERE TABLE_NAME = upper(NewTableName);
                          EXIT WHEN l_cnt = 0;
                          l_rep := l_rep + 1;
                       END LOOP;

                       SELECT COUNT(*) INTO l_cnt FROM USER_TABLES WHERE TABLE_NAME = UPPER(tableName);
                       IF ( l_cnt > 0 ) THEN 
                               script := 'RENAME ' || tableName || ' TO ' || NewTableName;
                               EXECUTE IMMEDIATE script;
                       END IF;

                   END;";

            // Unlike the other procedure scripts, this text keeps its line breaks.
            return script;
        }
    }
}
