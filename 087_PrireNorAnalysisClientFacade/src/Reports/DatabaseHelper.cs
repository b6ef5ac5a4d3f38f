/*
 * Builds SQL text fragments for each provider behind one interface, so a report query can be put
 * together once and then run on SQL Server or on Oracle. Each method returns a string that is
 * spliced into a larger statement. Arguments are concatenated exactly as given, so they must
 * already be column names or expressions that the target dialect accepts. Many fragments carry
 * leading and trailing spaces, so they can be appended without adding separators.
 */
using System;
using System.Globalization;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface IDatabaseHelper
    {
        String GetOrderByClause();
        String GetCurrentDateClause();
        String GetAtRiskDateWithColumn(String alias, String columnName);
        String GetDateAddClause(String alias, String columnName);
        String GetDateDiffClause(String targetColumn);
        String GetCurrentDateWithoutHourClause(String targetColumn);
        String GetFutureDatesClause(String targetColumn);
        String GetUtfFormatForProvider(DateTime date);
        String GetAverageDurationText(String columnName);
        String GetDatePartClause(String columnName, String datePart);
        String GetDurationClause();
        String GetAverageClause(String columnName);
        String GetStdDevClause(String columnName);
        String GetEmptyClause();
        String GetDurationClause(String columnName);
    }

    #region Oracle

    internal class DatabaseHelperOracle : IDatabaseHelper
    {
        public String GetOrderByClause()
        {
            // Oracle orders on the bare overdue and onrisk columns, while the SQL Server version
            // wraps them in sum(). The enclosing query must supply columns that fit the provider
            // in use.
            return " ORDER BY overdue DESC, onrisk DESC ";
        }

        public String GetCurrentDateClause()
        {
            return " SYSDATE ";
        }

        public String GetAtRiskDateWithColumn(String alias, String columnName)
        {
            // The column holds minutes, but Oracle date arithmetic adds days, so the value is
            // divided by 24*60. A null falls back to 1440 minutes, which is one day. Example: 720
            // gives SYSDATE + 0.5, twelve hours ahead.
            return " (SYSDATE + COALESCE(" + alias + "." + columnName + ", 24*60)/(24*60)) ";
        }

        public String GetDateAddClause(String alias, String columnName)
        {
            // This is the same minutes-to-days conversion without the null fallback, so a null
            // column gives a null date.
            return " (SYSDATE + " + alias + "." + columnName + "/(24*60)) ";
        }

        public String GetCurrentDateWithoutHourClause(string columnName)
        {
            return " TRUNC(" + columnName + ")";
        }

        public String GetUtfFormatForProvider(DateTime date)
        {
            // Escaped colons and InvariantCulture keep the separators fixed whatever the thread
            // culture is. The Z is a literal; the SQL Server format adds milliseconds and has no
            // Z.
            return date.ToString(@"yyyy-MM-ddTHH\:mm\:ssZ", CultureInfo.InvariantCulture);
        }

        public string GetDateDiffClause(string targetColumn)
        {
            // Truncating both sides drops the time of day, so the result is whole calendar days.
            // It is positive when the target is in the future.
            return " TRUNC(" + targetColumn + ") - TRUNC(SYSDATE) ";
        }

        public string GetFutureDatesClause(string targetColumn)
        {
            // Both sides are zero-padded, fixed-width text running from year down to second, so
            // comparing them as strings orders them the same way as the dates.
            return " TO_CHAR(" + targetColumn + ", 'YYYY.MM.DD HH24:MI:SS') >= TO_CHAR(SYSDATE, 'YYYY.MM.DD HH24:MI:SS') ";
        }

		public String GetAverageDurationText(String columnName)
		{
			return "TRUNC(" + columnName + ", 6)";
		}

        public String GetDatePartClause(String columnName, String datePart)
        {
			return " EXTRACT(" + datePart + " FROM " + columnName + ") ";
        }

        public String GetDurationClause()
        {
            return " TRUNC(SUM(duration), 6) ";
        }

		public String GetDurationClause(string columnName)
		{
			return " TRUNC(SUM(" + columnName + "), 6) ";
		}

        public String GetAverageClause(String columnName)
        {
            return " TRUNC(AVG(" + columnName + "), 6) ";
        }

        public String GetStdDevClause(String columnName)
        {
            return " TRUNC(STDDEV(" + columnName + "), 6) ";
        }

        public String GetEmptyClause()
        {
            // Yields no rows; Oracle needs FROM dual for a SELECT that has no table.
            return " SELECT null FROM dual WHERE 1<0 ";
        }
    }
    #endregion

    #region SQL

    internal class DatabaseHelperSqlServer : IDatabaseHelper
    {
        public String GetOrderByClause()
        {
            return " ORDER BY sum(overdue) DESC, sum(onrisk) DESC ";
        }

        public String GetCurrentDateClause()
        {
            return " GETDATE() ";
        }

        public String GetAtRiskDateWithColumn(String alias, String columnName)
        {
            // DATEADD with MINUTE takes the minutes directly. A null still defaults to 1440
            // minutes, one day ahead.
            return " DATEADD(MINUTE, COALESCE(" + alias + "." + columnName + ", 24*60),  GETDATE()) ";
        }

        public string GetDateAddClause(string alias, string columnName)
        {
            return " DATEADD(MINUTE, " + alias + "." + columnName + ",  GETDATE()) ";
        }

        public string GetCurrentDateWithoutHourClause(string targetColumn)
        {
            return " CAST(" + targetColumn + " as date) ";
        }

        public string GetDateDiffClause(string targetColumn)
        {
            // Counts the day boundaries crossed from now to the target, which gives whole days
            // like the Oracle version. The result is negative for past dates.
            return " DATEDIFF ( Day, GETDATE(), " + targetColumn + ") ";
        }

        public string GetFutureDatesClause(string targetColumn)
        {
            return " GETDATE() <= " + targetColumn + " ";
        }

        public string GetUtfFormatForProvider(DateTime date)
        {
            return date.ToString(@"yyyy-MM-ddTHH\:mm\:ss.fff", CultureInfo.InvariantCulture);
        }

		public String GetAverageDurationText(String columnName)
		{
			return columnName;
		}

        public String GetDatePartClause(String columnName, String datePart)
        {
            return " DATEPART (" + datePart + ", " + columnName + ") ";
        }

        public String GetDurationClause()
        {
            // The cast to FLOAT makes the sum floating point whatever the column type. The Oracle
            // version truncates to six decimals instead.
            return " SUM(CAST(duration AS FLOAT)) ";
        }

		public String GetDurationClause(string columnName)
		{
			return " SUM(CAST(" + columnName + " AS FLOAT)) ";
		}

        public String GetAverageClause(String columnName)
        {
            return " AVG(CAST(" + columnName + " AS FLOAT)) ";
        }

        public String GetStdDevClause(String columnName)
        {
            return " STDEV(CAST(" + columnName + " AS FLOAT)) ";
        }

        public String GetEmptyClause()
        {
            return " SELECT null WHERE 1=0 ";
        }
    }
    #endregion
}
