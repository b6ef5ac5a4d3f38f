/*
 * Builds and fills a calendar staging table with one row per day over a fixed 99-year span. Each
 * row carries a numeric date key and its hour, day, week, month, quarter, third, semester and year
 * parts. CreateStageTable runs the CREATE TABLE text and FillStageTable runs a single batch
 * holding the generating loop. Both go to the target connection, and the table must exist before
 * the fill. PostProcess does nothing.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Incremental;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore.Extract.Full.StageTables
{
    /// <summary>
    /// StageDate has no key and no constraint beyond NOT NULL. Its DateId uses the same YYYYMMDDHH
    /// digits that the activity stage tables compute from work item dates.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class Date : StageTableBase
    {
        #region Override methods
        /// <summary>
        /// Stage table name
        /// </summary>
        protected override string TableName
        {
            get
            {
                return "StageDate";
            }
        }

        /// <summary>
        /// Creates the stage
        /// </summary>
        /// <param name="target">Target database configuration.</param>
        public override void CreateStageTable(CConfiguration target)
        {
            // CREATE TABLE fails if StageDate already exists in the target database.
            ExecuteSingleQuery(target, CreateStageProcessDate());
        }

        /// <summary>
        /// Fills the stage with data
        /// </summary>
        /// <param name="source">Source database configuration.</param>
        /// <param name="target">Target database configuration.</param>
        public override void FillStageTable(CConfiguration source, CConfiguration target)
        {
            // The fill needs nothing from source. It runs on the target connection and generates
            // every row in T-SQL, one single-row INSERT per day.
            ExecuteSingleQuery(target, FillStageProcessDate());
        }

        /// <summary>
        /// Handle post process logic
        /// </summary>
        /// <param name="source">Source database configuration.</param>
        /// <param name="target">Target database configuration.</param>
        public override void PostProcess(CConfiguration source, CConfiguration target)
        {
        }
        #endregion

        /// <summary>
        /// Generates the query that creates the stage date table.
        /// </summary>
        /// <returns></returns>
        private string CreateStageProcessDate()
        {
            // All eleven columns are NOT NULL, so every value in the fill's VALUES list must be
            // non-NULL. The text goes through string.Format with no arguments, so braces added to
            // it need doubling.
            return string.Format("CREATE TABLE StageDate " +
                         "( " +
                         "    DateId          BIGINT NOT NULL,  " +
                         "    DateFull        DATETIME NOT NULL,  " +
                         "    DateHour        INT NOT NULL,  " +
                         "    DateDay         INT NOT NULL,  " +
                         "    DateWeek        INT NOT NULL,  " +
                         "    DateMonthNumber INT NOT NULL,  " +
                         "    DateMonthName   NVARCHAR(30) NOT NULL,  " +
                         "    DateQuarter     INT NOT NULL,  " +
                         "    DateThird       INT NOT NULL,  " +
                          "    DateSemester    INT NOT NULL,  " +
                          "    DateYear        INT NOT NULL " +
                          ") ");
        }

        /// <summary>
        /// Generates the query that fills the stage date table.
        /// </summary>
        /// <returns></returns>
        private string FillStageProcessDate()
        {
            // The loop inserts one row per day from the start literal up to, but not including, 99
            // years later: 36160 rows, since 25 of those years are leap years. @Startdate moves
            // only in whole days, so DateHour is always 0 and every DateId ends in 00. Months 1 to
            // 6 give semester 1 and months 7 to 12 give semester 2. Thirds split after months 4
            // and 8, so month 7 is semester 2, third 2. DateWeek follows the session's DATEFIRST
            // and DateMonthName its language. Nothing clears the table first, so a second fill
            // adds a second copy of every row.
            return string.Format("BEGIN  " +
                            "   DECLARE @Startdate DATETIME  " +
                            "  " +
                            "   DECLARE @Enddate DATETIME  " +
                            "  " +
                            "   DECLARE @Iddate INT  " +
                            "  " +
                            "   DECLARE @Monthpart INT  " +
                            "  " +
                            "   DECLARE @Semester INT  " +
                            "  " +
                            "   DECLARE @Third INT  " +
                            "  " +
                            "   SET @Startdate = CONVERT(DATE, Cast('2000/01/01' AS DATETIME))  " +
                            "  " +
                            "   SET @Enddate = Dateadd(YEAR, 99, @Startdate)  " +
                            "  " +
                            "   SET @Iddate = 0  " +
                            "  " +
                            "   WHILE( @Startdate <  @Enddate )  " +
                            "   BEGIN  " +
                            "      SET @Monthpart = Datepart(MONTH, @Startdate)  " +
                            "      IF @Monthpart > 6  " +
                            "      BEGIN  " +
                            "           SET @Semester = 2  " +
                            "      END  " +
                            "      ELSE  " +
                            "      BEGIN  " +
                            "          SET @Semester = 1  " +
                            "      END  " +
                            "      IF @Monthpart <= 4  " +
                            "      BEGIN  " +
                            "          SET @Third = 1  " +
                            "      END  " +
                            "      ELSE IF @Monthpart <= 8  AND @Monthpart > 4  " +
                            "      BEGIN  " +
                            "          SET @Third= 2  " +
                            "      END  " +
                            "      ELSE IF @Monthpart <= 12  " +
                            "      AND @Monthpart > 8  " +
                            "      BEGIN  " +
                            "          SET @Third= 3  " +
                            "      END  " +
                            "      INSERT INTO StageDate  " +
                            "                     (  " +
                            "                     DateId,  " +
                            "                      DateFull,  " +
                            "                      DateHour,  " +
                            "                      DateDay,  " +
                            "                      DateWeek,  " +
                            "                      DateMonthNumber,  " +
                            "                      DateMonthName,  " +
                            "                      DateQuarter,  " +
                            "                      DateThird,  " +
                            "                      DateSemester,  " +
                            "                      DateYear  " +
                            "                     )  " +
                            "      VALUES  " +
                            "                       ((Datepart(YEAR, @Startdate) * 1000000) + (Datepart(MONTH, @Startdate) * 10000) + (Datepart(DAY, @Startdate) * 100) + Datepart(HOUR, @Startdate),                  " +
                            "                  CONVERT(DATETIME, @Startdate),  " +
                            "                  Datepart(HOUR, @Startdate),  " +
                            "                  Datepart(DAY, @Startdate),  " +
                            "                  Datepart(WEEK, @Startdate),  " +
                            "                  Datepart(MONTH, @Startdate),  " +
                            "                  Datename(MONTH, @Startdate),  " +
                            "                  Datepart(QUARTER, @Startdate),  " +
                            "                  @Third,  " +
                            "                  @Semester,  " +
                            "                  Datepart(YEAR, @Startdate))  " +
	                        "     SET @Iddate = @Iddate + 1  " +
	                        "   SET @Startdate = Dateadd(DAY, 1, @Startdate)  " +
	                        "   END  " +
	                        " END ");
        }
    }
}
