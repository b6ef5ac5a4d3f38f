/*
 * Supplies an Oracle script that removes the SPBA_DPLY_REMOVETABLE and SPBA_DPLY_REMOVECOLUMN
 * procedures from the current schema when they exist.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Oracle
{
    using System;
    using Prirenor.DA.Defs;
    using Prirenor.Metadata.Entities;
    using Prirenor.Metadata.Entities.Enum;
    using HtmlAgilityPack;
    using Newtonsoft.Json;

    class DropRemoveStoredProcedures : ISentenceBuilder
    {
        public string GetScript()
        {
            // Each anonymous block counts matching rows in user_procedures and issues the DROP
            // only when the count is above zero, so the script does not fail on a schema that
            // lacks a procedure. A GO line separates the two blocks, and newlines are replaced
            // with spaces so the text is returned as a single line.
            return @"DECLARE  l_proc NUMBER;  
                                    BEGIN 
                                        SELECT COUNT(*) INTO l_proc FROM user_procedures WHERE OBJECT_NAME = upper('SPBA_DPLY_REMOVETABLE');   
                                        IF ( l_proc > 0 ) THEN 
                                            EXECUTE IMMEDIATE 'DROP PROCEDURE SPBA_DPLY_REMOVETABLE'; 
                                        END IF; 
                                    END; 
                                    GO
                                    DECLARE  l_proc NUMBER;  
                                    BEGIN 
                                        SELECT COUNT(*) INTO l_proc FROM user_procedures WHERE OBJECT_NAME = upper('SPBA_DPLY_REMOVECOLUMN');   
                                        IF ( l_proc > 0 ) THEN 
                                            EXECUTE IMMEDIATE 'DROP PROCEDURE SPBA_DPLY_REMOVECOLUMN'; 
                                        END IF; 
                                    END;".Replace(Environment.NewLine, " ");
        }
    }
}
