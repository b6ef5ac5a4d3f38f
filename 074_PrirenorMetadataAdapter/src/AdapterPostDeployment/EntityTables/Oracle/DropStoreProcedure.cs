/*
 * Returns a batch of anonymous PL/SQL blocks that drop the six helper procedures
 * CreateStoreProcedure installs, each only if user_procedures lists it.
 */
using System;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Oracle
{
    /// <summary>
    /// It use store procedures for delete operation
    /// </summary>
    internal class DropStoreProcedure : ISentenceBuilder
    {
        /// <summary>
        /// Drop store procedures
        /// </summary>
        public string GetScript()
        {
            // Counting first lets the batch run when a procedure is already gone, since DROP
            // PROCEDURE on a missing name raises an error. The blocks are separated by GO lines,
            // which become inline tokens once newlines are replaced with spaces.
            var script = @" DECLARE  l_proc NUMBER;  
  BEGIN 
      SELECT COUNT(*) INTO l_proc 
      FROM user_procedures 
      WHERE OBJECT_NAME = upper('SPBA_DB_CREATETABLE');   
      IF ( l_proc > 0 ) THEN 
          EXECUTE IMMEDIATE 'DROP PROCEDURE SPBA_DB_CREATETABLE'; 
      END IF; 
  END; 
  GO
  DECLARE  l_proc NUMBER;  
  BEGIN 
      SELECT COUNT(*) INTO l_proc 
      FROM user_procedures 
      WHERE OBJECT_NAME = upper('SPBA_DPLY_CREATEGUIDCONST');   
      IF ( l_proc > 0 ) THEN 
          EXECUTE IMMEDIATE 'DROP PROCEDURE SPBA_DPLY_CREATEGUIDCONST'; 
      END IF; 
  END;
  GO
  DECLARE  l_proc NUMBER;  
  BEGIN 
      SELECT COUNT(*) INTO l_proc 
      FROM user_procedures 
      WHERE OBJECT_NAME = upper('SPBA_DB_CREATECOLUMN');   
      IF ( l_proc > 0 ) THEN 
          EXECUTE IMMEDIATE 'DROP PROCEDURE SPBA_DB_CREATECOLUMN'; 
      END IF; 
  END;
  GO
  DECLARE  l_proc NUMBER;  
  BEGIN 
      SELECT COUNT(*) INTO l_proc 
      FROM user_procedures 
      WHERE OBJECT_NAME = upper('SPBA_DB_CREATEPRIMARYKEY');   
      IF ( l_proc > 0 ) THEN 
          EXECUTE IMMEDIATE 'DROP PROCEDURE SPBA_DB_CREATEPRIMARYKEY'; 
      END IF; 
  END;
  GO
  DECLARE  l_proc NUMBER;  
  BEGIN 
      SELECT COUNT(*) INTO l_proc 
      FROM user_procedures 
      WHERE OBJECT_NAME = upper('SPBA_DPLY_REMOVEBUSINESSKEYS');   
      IF ( l_proc > 0 ) THEN 
          EXECUTE IMMEDIATE 'DROP PROCEDURE SPBA_DPLY_REMOVEBUSINESSKEYS'; 
      END IF; 
  END;
  GO
  DECLARE  l_proc NUMBER;  
  BEGIN 
      SELECT COUNT(*) INTO l_proc 
      FROM user_procedures 
      WHERE OBJECT_NAME = upper('SPBA_DPLY_CREATEFACTINDEX');   
      IF ( l_proc > 0 ) THEN 
          EXECUTE IMMEDIATE 'DROP PROCEDURE SPBA_DPLY_CREATEFACTINDEX'; 
      END IF; 
  END;".Replace(Environment.NewLine, " ");

            // Each block stands alone, so the order of the drops does not matter.
            return script;
        }
    }
}
