/*
 * Installs a scalar function that returns the Wfactive value of a workflow row. CreateFunction
 * runs the script from CreateFunctionScript as one statement.
 */
using Prirenor.DA;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore.Extract.Full.Functions
{
    [ExcludeFromCodeCoverage]
    internal class GetWfActive : FunctionBase
    {
        /// <summary>
        /// Function name
        /// </summary>
        protected override string FunctionName
        {
            get
            {
                return "GetWfActive";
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
            // The workflow table is unqualified and resolves in the database where the function
            // lives. An unknown workflow id, or a NULL Wfactive, returns NULL, and a NULL argument
            // matches no row. The value is returned as stored, with no mapping. Process calls this
            // once per grouped path and stores the result in StageProcess.Wfactive.
            return "CREATE FUNCTION GetWfActive (@Workflow INT) RETURNS INT            " +
                    "    AS                                                            " +
                    "    BEGIN                                                         " +
                    "    DECLARE @Active    INT                                        " +
                    "    SELECT @Active = Wfactive                                     " +
                    "    FROM   workflow                                               " +
                    "    WHERE  Idworkflow = @Workflow                                 " +
                    "    RETURN @Active                                               " +
                    "END                                                            ";
        }
        #endregion
    }
}
