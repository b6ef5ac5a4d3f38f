/*
 * Installs a scalar function that finds the DimProcess key for a case by rebuilding the case's
 * workflow-ID path and matching it against DimProcess.Path. The script calls GetCasePath through
 * Target.Database and DefaultSchema, so that function has to exist there before this one is used.
 * CreateFunction runs the script from CreateFunctionScript once over the source connection.
 */
using Prirenor.DA;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore.Extract.Full.Functions
{
    [ExcludeFromCodeCoverage]
    internal class GetDimProcessId : FunctionBase
    {

        /// <summary>
        /// Function name
        /// </summary>
        protected override string FunctionName
        {
            get
            {
                return "GetDimProcessId";
            }
        }

        /// <summary>
        /// Creates the function
        /// </summary>
        /// <param name="source">Data provider from which the function gets IDs</param>
        public override void CreateFunction(CConfiguration source)
        {
            ExecuteSingleQuery(source, CreateFunctionScript());
        }

        #region Private methods

        /// <summary>
        /// Generates an SQL statement to create the function
        /// </summary>
        /// <returns></returns>
        private string CreateFunctionScript()
        {
            // GetCasePath returns a path with a trailing dot, and LEFT with LEN minus one strips
            // it, so '3.7.' becomes '3.7'. This is the same trimming that Process applies to its
            // StageProcess paths. An unknown case gives a NULL path and a NULL result. A NULL
            // @Idcase gives an empty path, and LEFT with a length of -1 raises an error.
            // DimProcess is unqualified and resolves in the function's own database, and a path
            // with no row there returns NULL.
            return "CREATE FUNCTION GetDimProcessId (@Idcase INT)                                   " +
                    "  RETURNS INT                                                                  " +
                    "AS                                                                             " +
                    "BEGIN                                                                            " +
                    "   DECLARE @Processid INT                                                        " +
                    "   DECLARE @Path VARCHAR(MAX)                                                    " +
                    "   DECLARE @Iddimprocess INT                                                     " +
                    "      SELECT                                                                     " +
                    "             @Processid = ALLCASES.Idworkflow                                    " +
                    "      FROM                                                                       " +
                    "          (                                                                      " +
                    "           SELECT *                                                              " +
                    "           FROM  " + Target.Database + "." + DefaultSchema + ".VWBA_WFE_ALL_CASES " +
                    "          ) ALLCASES                                                             " +
                    "          WHERE  Idcase = @Idcase                                                " +
                    "      SET @Path = " + Target.Database + "." + DefaultSchema + ".GetCasePath(@Idcase) " +
                    "      SET @Path = LEFT(@Path, Len(@Path) - 1)                                    " +
                    "      SELECT                                                                     " +
                    "             @Iddimprocess = p.DimId                                             " +
                    "      FROM   DimProcess p                                                        " +
                    "      WHERE  p.Path = @Path                                                      " +
                    "      RETURN @Iddimprocess                                                       " +
                    "    END                                                                          ";
        }
        #endregion
    }
}
