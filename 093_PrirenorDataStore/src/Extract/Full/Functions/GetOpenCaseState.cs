/*
 * Installs a scalar function that rates an open case against a base date supplied by the caller.
 * It returns the Id of the DimState row named 'Overdue', 'On Time' or 'At Risk'.
 * CreateFunctionScript builds the script by concatenating padded fragments, and CreateFunction
 * sends it as one statement over the source connection. The solution date is read from
 * vwba_wfe_wfcase, named through Target.Database and DefaultSchema, so the two configurations may
 * point at different databases.
 */
using Prirenor.DA;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore.Extract.Full.Functions
{
    /// <summary>
    /// Datediff with DAY counts midnight crossings, not elapsed hours. A base of 23:00 and a
    /// solution at 01:00 the next morning differ by 1 and give 'On Time', while a base of 01:00 and
    /// a solution at 23:00 the same day differ by 0 and give 'At Risk'. A solution exactly equal to
    /// the base date also gives 'At Risk'. A case missing from the view leaves the solution date
    /// NULL. DimState is unqualified and resolves in the function's own database, and a state name
    /// it lacks makes the result NULL.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class GetOpenCaseState : FunctionBase
    {
        /// <summary>
        /// Function name
        /// </summary>
        protected override string FunctionName
        {
            get
            {
                // Returns the same name that the CREATE FUNCTION statement in CreateFunctionScript
                // declares.
                return "GetOpenCaseState";
            }
        }

        /// <summary>
        /// Creates the function
        /// </summary>
        /// <param name="source">Data provider from which the function gets IDs</param>
        public override void CreateFunction(CConfiguration source)
        {
            // Because @Basedate is a parameter rather than the current time, a caller can rate
            // every case of one load against the same moment. The source argument only chooses the
            // connection, and nothing from it is placed into the script. CREATE FUNCTION fails
            // when a function of that name already exists in the schema, so a second run against
            // the same database raises an error unless the function is dropped first.
            ExecuteSingleQuery(source, CreateFunctionScript());
        }

        #region Private methods

        /// <summary>
        /// Generates an SQL statement to create the function
        /// </summary>
        /// <returns></returns>
        private string CreateFunctionScript()
        {
            // A solution date before the base date is Overdue. Otherwise the calendar day is
            // compared with the day after the base date: a solution on the 20th against a base of
            // the 10th (day 11) is On Time, and one on the 10th is At Risk. Whole days are
            // counted, so a solution early in a later month, such as the 2nd, is On Time.
            // A NULL solution date matches neither branch and the result is NULL.
            return "CREATE FUNCTION GetOpenCaseState ( @Idcase     INT,                                           " +
                    "                                  @Basedate   DATETIME)                                   " +
                    "  RETURNS INT                                                                                 " +
                    "AS                                                                                            " +
                    "BEGIN                                                                                         " +
                    "    DECLARE @Solutiondate   DATETIME                                                          " +
                    "    DECLARE @State          INT                                                               " +
                    "    DECLARE @Today          DATETIME                                                          " +
                    "    SET @Today = @Basedate                                                                    " +
                    "    SELECT                                                                                    " +
                    "           @Solutiondate = Cassolutiondate                                                    " +
                    "    FROM   " + Target.Database + "." + DefaultSchema + ".vwba_wfe_wfcase                      " +
                    "     WHERE  Idcase = @Idcase                                                                  " +
                    "     IF ( @Solutiondate < @Basedate )                                                         " +
                    "     BEGIN                                                                                    " +
                    "         SELECT                                                                               " +
                    "                @State = st.Id                                                                " +
                    "         FROM   DimState st                                                                   " +
                    "         WHERE  st.Name = 'Overdue'                                                           " +
                    "     END                                                                                      " +
                    "     ELSE                                                                                     " +
                    "     IF @Solutiondate >= @Basedate                                                            " +
                    "     BEGIN                                                                                    " +
                    "          IF Datediff(DAY, @Basedate, @Solutiondate) >=                                       " +
                    "             1                                                                                " +
                    "          BEGIN                                                                               " +
                    "              SELECT                                                                          " +
                    "                     @State = st.Id                                                           " +
                    "              FROM   DimState st                                                              " +
                    "              WHERE  st.Name = 'On Time'                                                      " +
                    "          END                                                                                 " +
                    "          ELSE                                                                                " +
                    "          BEGIN                                                                               " +
                    "              SELECT                                                                          " +
                    "                     @State = st.Id                                                           " +
                    "              FROM   DimState st                                                              " +
                    "              WHERE  st.Name = 'At Risk'                                                      " +
                    "          END                                                                                 " +
                    "      END                                                                                     " +
                    "     RETURN @State                                                                            " +
                    "END                                                                                           ";
        }
        #endregion
    }
}
