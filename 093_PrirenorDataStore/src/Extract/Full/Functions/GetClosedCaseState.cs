/*
 * Installs a scalar function that classifies a closed case by comparing its solution date with its
 * estimated solution date, and returns the matching DimState Id. CreateFunction sends the script
 * from CreateFunctionScript over the connection given by source. The script reads the closed-case
 * view through Target.Database and DefaultSchema, which come from the base class, so the two
 * configurations can name different databases.
 */
using Prirenor.DA;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore.Extract.Full.Functions
{
    [ExcludeFromCodeCoverage]
    internal class GetClosedCaseState : FunctionBase
    {
        /// <summary>
        /// Function name
        /// </summary>
        protected override string FunctionName
        {
            get
            {
                return "GetClosedCaseState";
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
            // Each fragment ends in padding spaces so that concatenation keeps keywords apart, and
            // an edited fragment must keep at least one. A solution on or before the estimate,
            // such as both at 10:00 on the same day, maps to 'Closed On Time'. One an hour later
            // maps to 'Closed On Overdue'. A NULL date, or a case missing from VWBA_WFE_WFCASECL,
            // makes the comparison not true and so also lands on 'Closed On Overdue'. DimState is
            // unqualified and resolves in the function's own database, and a state name it lacks
            // returns NULL.
            return "CREATE FUNCTION DBO.GetClosedCaseState (@Idcase     INT )      " +
                    "RETURNS INT                                                    " +
                    "AS                                                             " +
                    "BEGIN                                                          " +
                    "    DECLARE @Solutiondate             DATETIME                 " +
                    "    DECLARE @EstimatedSolutionDate    DATETIME                 " +
                    "    DECLARE @State                    INT                      " +
                    "      SELECT                                                   " +
                    "            @Solutiondate = Cassolutiondate,                   " +
                    "            @EstimatedSolutionDate = casEstimatedSolutionDate  " +
                    "      FROM " + Target.Database + "." + DefaultSchema + ".VWBA_WFE_WFCASECL  " +
                    "      WHERE  Idcase = @Idcase                                    " +
                    "    IF ( @Solutiondate <= @EstimatedSolutionDate )             " +
                    "    BEGIN                                                      " +
                    "        SELECT @State = st.Id                                  " +
                    "        FROM   DimState st                                     " +
                    "        WHERE  st.Name = 'Closed On Time'                      " +
                    "    END                                                        " +
                    "    ELSE                                                       " +
                    "    BEGIN                                                      " +
                    "        SELECT @State = st.Id                                  " +
                    "        FROM   DimState st                                     " +
                    "        WHERE  st.Name = 'Closed On Overdue'                   " +
                    "    END                                                        " +
                    "    RETURN @State                                             " +
                    "END                                                            ";
        }
        #endregion
    }
}
