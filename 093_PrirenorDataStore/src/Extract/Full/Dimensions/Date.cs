/*
 * Fills the BADSDate calendar table with one row per day over 99 years from a fixed start date,
 * using a single T-SQL batch run on the target connection. Each row splits the day into day, week,
 * month number and name, quarter, a four-month third, a half-year semester and year. PostProcess
 * does nothing for this dimension.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract.Full.Dimensions
{
    internal class Date : DimensionBase, IDimension, IExtractData
    {
        #region Constants

        protected override string DimName
        {
            get { return "DSDate"; }
        }

        #endregion

        #region Methods

        private string InsertDataIntoDimDate()
        {
            // The loop stops before the end date, so the last row is the day before Startdate plus
            // 99 years. Third is 1 for months 1–4, 2 for months 5–8 and 3 for months 9–12, and
            // semester is 1 up to month 6 and 2 after it. The id is year*1000000 + month*10000 +
            // day*100, so month 3, day 15 adds 30000 + 1500 and the last two digits stay 00, the
            // same layout the process and fact extracts build.
            return @"BEGIN 
   DECLARE @Startdate DATETIME 
   DECLARE @Enddate DATETIME 
   DECLARE @Iddate INT 
   DECLARE @Monthpart INT 
   DECLARE @Semester INT 
   DECLARE @Third INT  
    SET @Startdate = CONVERT(DATE, Cast('2000/01/01' AS DATETIME)) 
   SET @Enddate = Dateadd(YEAR, 99, @Startdate) 
   SET @Iddate = 0 
   WHILE( @Startdate < @Enddate ) 
   BEGIN 
       SET @Monthpart = Datepart(MONTH, @Startdate) 
       IF @Monthpart > 6 
       BEGIN 
            SET @Semester = 2 
       END 
       ELSE 
       BEGIN 
           SET @Semester = 1 
       END 
       IF @Monthpart <= 4 
       BEGIN 
           SET @Third = 1 
       END 
       ELSE IF @Monthpart <= 8 AND @Monthpart > 4 
       BEGIN 
           SET @Third= 2 
       END 
       ELSE IF @Monthpart <= 12 
       AND @Monthpart > 8 
       BEGIN 
           SET @Third= 3 
       END 
       INSERT INTO BADSDate  
                      ( 
                      id, 
                      fullDate, 
                      day, 
                      week, 
                      monthNumber, 
                      monthName, 
                      quarter, 
                      third, 
                      semester, 
                      year 
                      ) 
       VALUES  
                      ((Datepart(YEAR, @Startdate) * 1000000) + (Datepart(MONTH, @Startdate) * 10000) + (Datepart(DAY, @Startdate) * 100), 
                   CONVERT(DATETIME, @Startdate), 
                   Datepart(DAY, @Startdate), 
                   Datepart(WEEK, @Startdate), 
                   Datepart(MONTH, @Startdate), 
                   Datename(MONTH, @Startdate), 
                   Datepart(QUARTER, @Startdate), 
                   @Third, 
                   @Semester, 
                   Datepart(YEAR, @Startdate)) 
     SET @Iddate = @Iddate + 1  
      SET @Startdate = Dateadd(DAY, 1, @Startdate) 
   END 
END ";

            }

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            ExecuteSingleQuery(target, InsertDataIntoDimDate());
        }

        public void PostProcess(CConfiguration target)
        {
        }

        #endregion
    }
}
