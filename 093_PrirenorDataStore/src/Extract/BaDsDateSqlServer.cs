/*
 * Fills BADSDate once with one row per calendar day, from 2000-01-01 up to but not including
 * 2099-01-01. The script runs only when the table is empty, so repeated calls leave existing rows
 * untouched. The id uses the same year*1000000 + month*10000 + day*100 key as the other extracts,
 * so their date ids can be matched to this table.
 */
using Prirenor.DA;


namespace Prirenor.DataStore.Extract
{
    /// <summary>
    /// The loop sets the semester to 1 for months 1–6 and to 2 for months 7–12. It sets the third
    /// to 1 for months 1–4, to 2 for months 5–8 and to 3 for months 9–12. Week, quarter and month
    /// name come from DATEPART and DATENAME, so they follow the server session's settings.
    /// </summary>
    internal class BaDsDateSqlServer : DimensionBase, IDimension, IExtractData
    {
        /// <summary>
        /// Scrip
        /// </summary>
        internal const string script = @"IF NOT EXISTS( SELECT * FROM BADSDATE) BEGIN   DECLARE @Startdate DATETIME   DECLARE @Enddate DATETIME   DECLARE @Iddate INT   DECLARE @Monthpart INT   DECLARE @Semester INT   DECLARE @Third INT    SET @Startdate = CONVERT(DATE, Cast('2000/01/01' AS DATETIME))   SET @Enddate = Dateadd(YEAR, 99, @Startdate)   SET @Iddate = 0   WHILE( @Startdate < @Enddate )   BEGIN       SET @Monthpart = Datepart(MONTH, @Startdate)       IF @Monthpart > 6       BEGIN            SET @Semester = 2       END       ELSE       BEGIN           SET @Semester = 1       END       IF @Monthpart <= 4       BEGIN           SET @Third = 1       END       ELSE IF @Monthpart <= 8 AND @Monthpart > 4       BEGIN           SET @Third= 2       END       ELSE IF @Monthpart <= 12       AND @Monthpart > 8       BEGIN           SET @Third= 3       END       INSERT INTO BADSDate                      (                      id,                       fullDate,                       day,                       week,                       monthNumber,                       monthName,                       quarter,                       third,                       semester,                       year                      )       VALUES                        ((Datepart(YEAR, @Startdate) * 1000000) + (Datepart(MONTH, @Startdate) * 10000) + (Datepart(DAY, @Startdate) * 100),                   CONVERT(DATETIME, @Startdate),                   Datepart(DAY, @Startdate),                   Datepart(WEEK, @Startdate),                   Datepart(MONTH, @Startdate),                   Datename(MONTH, @Startdate),                   Datepart(QUARTER, @Startdate),                   @Third,                   @Semester,                   Datepart(YEAR, @Startdate))     SET @Iddate = @Iddate + 1      SET @Startdate = Dateadd(DAY, 1, @Startdate)   END END ";

        /// <summary>
        /// Overrides the base class's name with the date table that the script fills.
        /// </summary>
        protected override string DimName {
            get { return "BADSDate"; }
        }

        /// <summary>
        /// Execute query to insert
        /// </summary>
        /// <param name="source">source connection file</param>
        /// <param name="target">target connection file</param>
        public void ExtractData(CConfiguration source, CConfiguration target) {
            // The source configuration is not used here, because the rows are generated entirely
            // on the target.
            ExecuteSingleQuery(target, script);
        }

        /// <summary>
        /// Left empty because nothing follows the insert.
        /// </summary>
        public void PostProcess(CConfiguration target) {

        }
    }
}
