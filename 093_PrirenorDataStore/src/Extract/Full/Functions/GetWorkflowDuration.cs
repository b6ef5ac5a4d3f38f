/*
 * Installs a scalar function that returns a workflow's estimated duration, using 0 when no value
 * is found. CreateFunction runs the script from CreateFunctionScript as one statement.
 */
using Prirenor.DA;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore.Extract.Full.Functions
{
    [ExcludeFromCodeCoverage]
    internal class GetWorkflowDuration : FunctionBase
    {
        /// <summary>
        /// Function name
        /// </summary>
        protected override string FunctionName
        {
            get
            {
                return "GetWorkflowDuration";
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
            // wfEstimatedDuration is read from the unqualified workflow table. A NULL estimate and
            // an unknown workflow id both leave the variable NULL, and so both return 0. Process
            // divides the result by 60 and by 480, so returning 0 instead of NULL gives 0 hours
            // and 0 days rather than NULL columns. With integer division, 600 gives 10 hours and 1
            // day.
            return "CREATE FUNCTION GetWorkflowDuration (@Workflow INT) RETURNS INT            " +
                    "    AS                                                 " +
                    "    BEGIN                                                " +
                    "    DECLARE @WorkflowDuration     INT                    " +
                    "    SELECT                                               " +
                    "    @WorkflowDuration = w.wfEstimatedDuration            " +
                    "    FROM   workflow w                                    " +
                    "    WHERE  w.Idworkflow = @Workflow                      " +
                    "    IF  @WorkflowDuration is NULL                        " +
                    "    BEGIN                                                " +
                    "      SET @WorkflowDuration = 0                          " +
                    "    END                                                  " +
                    "    RETURN @WorkflowDuration                         " +
                    "END                                                    ";
        }
        #endregion
    }
}
