/*
 * Installs a scalar function that maps a DATETIME to the Id of the DimDate row for the same
 * calendar hour. CreateFunction runs the script from CreateFunctionScript as a single statement.
 */
using Prirenor.DA;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore.Extract.Full.Functions
{
    [ExcludeFromCodeCoverage]
    internal class GetDateId : FunctionBase
    {

        /// <summary>
        /// Function name
        /// </summary>
        protected override string FunctionName
        {
            get
            {
                return "GetDateId";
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
            // DATEPART splits the input into day, month, year and hour, and a DimDate row must
            // match all four. Minutes and seconds are ignored, so 14:05 and 14:59 on one day
            // return the same Id. A NULL input, or an hour with no DimDate row, leaves @Iddate
            // NULL. If several rows match, the variable keeps whichever row is read last. DimDate
            // is unqualified, so it must exist in the database where the function is created. The
            // trailing spaces of each fragment keep tokens apart.
            return "CREATE FUNCTION GetDateId (@Entrydate DATETIME)    " +
                    "RETURNS INT                                        " +
                    "AS                                                 " +
                    "BEGIN                                                " +
                    "   DECLARE @Day     INT                              " +
                    "   DECLARE @Month   INT                              " +
                    "   DECLARE @Year    INT                              " +
                    "   DECLARE @Hour    INT                              " +
                    "   DECLARE @Iddate  INT                              " +
                    "   SET @Day = Datepart(DAY, @Entrydate)              " +
                    "   SET @Month = Datepart(MONTH, @Entrydate)          " +
                    "   SET @Year = Datepart(YEAR, @Entrydate)            " +
                    "   SET @Hour = Datepart(HOUR, @Entrydate)            " +
                    "   SELECT                                            " +
                    "          @Iddate = d.Id                             " +
                    "   FROM   DimDate d                                  " +
                    "   WHERE  d.Year = @Year                             " +
                    "          AND d.MonthNumber = @Month                 " +
                    "          AND d.Day = @Day                           " +
                    "          AND d.Hour = @Hour                         " +
                    "   RETURN @Iddate                                    " +
                    " END                                                ";
        }
        #endregion
    }
}
