/*
 * Installs a scalar function that returns the display name of a workflow's class. CreateFunction
 * runs the script from CreateFunctionScript as one statement.
 */
using Prirenor.DA;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore.Extract.Full.Functions
{
    [ExcludeFromCodeCoverage]
    internal class GetWorkflowName : FunctionBase
    {
        /// <summary>
        /// Function name
        /// </summary>
        protected override string FunctionName
        {
            get
            {
                return "GetWorkflowName";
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
            // The name is Wfclsdisplayname from wfclass, reached by joining workflow on Idwfclass,
            // and both tables resolve in the function's own database. The inner join drops a
            // workflow with no row or with a missing class row, which gives NULL. A NULL display
            // name also gives NULL, since there is no fallback here. Process stores the result as
            // StageProcess.Processname, and GetCasePathNames reads the same column for each level
            // of its path.
            return "CREATE FUNCTION GetWorkflowName (@Workflow INT)       RETURNS VARCHAR(MAX)    " +
                    "    AS                                                    " +
                    "    BEGIN                                                   " +
                    "    DECLARE @Workflowname     VARCHAR(MAX)                 " +
                    "    SELECT                                                  " +
                    "    @Workflowname = wf.Wfclsdisplayname                     " +
                    "    FROM   workflow w                                       " +
                    "    INNER JOIN wfclass wf                                   " +
                    "    ON w.Idwfclass = wf.Idwfclass                           " +
                    "    WHERE  w.Idworkflow = @Workflow                         " +
                    "    RETURN @Workflowname                                    " +
                    "END                                                        ";
        }
        #endregion
    }
}
