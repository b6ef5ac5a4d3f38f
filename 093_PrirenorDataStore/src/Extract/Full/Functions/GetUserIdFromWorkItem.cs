/*
 * Installs a scalar function that picks the user tied to a work item: the current assignee for
 * unsolved items, and a user from the state log for solved ones. CreateFunction sends the script
 * from CreateFunctionScript in one call. ActivitiesClosedCases and ActivitiesOpenCases call it
 * once per work item, qualified with the source database.
 */
using Prirenor.DA;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore.Extract.Full.Functions
{
    [ExcludeFromCodeCoverage]
    internal class GetUserIdFromWorkItem : FunctionBase
    {
        /// <summary>
        /// Function name
        /// </summary>
        protected override string FunctionName
        {
            get
            {
                return "GetUserIdFromWorkItem";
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
            // Only wiSolutionDate decides the branch. A NULL date, including when the work item id
            // is absent from VWBA_WFE_ALL_WORKITEMS, sends the lookup to VWBA_WFE_CURRENTASSIGNEE,
            // and a missing assignee row returns NULL. A solved item joins VWBA_WFE_WORKITEMCL to
            // WISTATELOG on the work item id. Several log rows assign @Iduser once per row, and
            // with no ORDER BY the result is whichever row is read last. A solved item absent from
            // the closed view returns NULL. All objects are unqualified and resolve in the
            // function's own database.
            return "CREATE FUNCTION GetUserIdFromWorkItem (@Idworkitem BIGINT)    " +
                    " RETURNS INT                                                " +
                    " AS                                                         " +
                    " BEGIN                                                          " +
                    "    DECLARE @Iduser    INT                                      " +
                    "    DECLARE @solution  DATETIME                                 " +
                    "    SELECT                                                         " +
                    "       @solution = wiSolutionDate                               " +
                    "    FROM VWBA_WFE_ALL_WORKITEMS                                " +
                    "    WHERE idWorkItem = @Idworkitem                              " +
                    "    IF @solution is null                                        " +
                    "    BEGIN                                                          " +
                    "        SELECT                                                         " +
                    "         @Iduser = Iduser                                         " +
                    "        FROM   VWBA_WFE_CURRENTASSIGNEE                             " +
                    "        WHERE  Idworkitem = @Idworkitem                        " +
                    "    END                                                             " +
                    "    ELSE                                                            " +
                    "    BEGIN                                                           " +
                    "         SELECT @Iduser = wl.idUser                                " +
                    "         FROM   VWBA_WFE_WORKITEMCL wcl                            " +
                    "         INNER JOIN WISTATELOG wl                                     " +
                    "         ON wcl.idWorkItem = wl.idWorkItem                      " +
                    "       WHERE  wl.idWorkItem = @Idworkitem                     " +
                    "    END	                                                        " +
                    "    RETURN @Iduser                                         " +
                    " END                                                           ";
        }
        #endregion
    }
}
