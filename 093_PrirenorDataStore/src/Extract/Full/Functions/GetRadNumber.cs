/*
 * Installs a scalar function that returns a case's Radnumber text, with a fixed placeholder when
 * none is recorded. CreateFunction runs the script from CreateFunctionScript in one call.
 */
using Prirenor.DA;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore.Extract.Full.Functions
{
    [ExcludeFromCodeCoverage]
    internal class GetRadNumber : FunctionBase
    {
        /// <summary>
        /// Function name
        /// </summary>
        protected override string FunctionName
        {
            get
            {
                return "GetRadNumber";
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
            // The value comes from VWBA_WFE_ALL_CASES, which is unqualified and so resolves in the
            // function's own database. A NULL Radnumber and a case id with no row both leave
            // @Radvalue NULL. Both therefore return 'not filed', and callers cannot tell the two
            // apart. An empty string is not NULL and is returned as is. The trailing spaces in
            // each fragment keep tokens separated.
            return "CREATE FUNCTION GetRadNumber (@Idcase INT) RETURNS VARCHAR(MAX)   " +
                    "    AS                                     " +
                    "    BEGIN                                   " +
                    "    DECLARE @Radvalue     VARCHAR(MAX)       " +
                    "    SELECT                                   " +
                    "            @Radvalue = Radnumber            " +
                    "    FROM VWBA_WFE_ALL_CASES                  " +
                    "    WHERE  Idcase = @Idcase                  " +
                    "    IF @Radvalue IS NULL                     " +
                    "    BEGIN                                    " +
                    "        SET @Radvalue = 'not filed'          " +
                    "    END                                      " +
                    "    RETURN @Radvalue                         " +
                    "END                                         ";
        }
        #endregion
    }
}
