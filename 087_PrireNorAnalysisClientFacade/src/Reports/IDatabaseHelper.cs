using System;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// The interface for a database helper
    /// </summary>
    public interface IDatabaseHelper
    {
        /// <summary>
        /// The get order by clause text.
        /// </summary>
        /// <returns>
        /// the order by metric string result according the analytics version
        /// </returns>
        string GetOrderByClause();

        /// <summary>
        /// The get current date clause in the database.
        /// </summary>
        /// <returns>
        /// The current date clause in the database.
        /// </returns>
        string GetCurrentDateClause();

        /// <summary>
        /// The get current date without hour clause.
        /// </summary>
        /// <param name="columnName">
        /// The column name.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        string GetCurrentDateWithoutHourClause(string columnName);

        /// <summary>
        /// Builds a date difference expression against the target column, written in the active
        /// database's own dialect.
        /// </summary>
        string GetDateDiffClause(string targetColumn);

        /// <summary>
        /// Calculate the percentage of cases that have any future date
        /// if the projected end date has some futures we could not calculate 
        /// the at risk metric. 
        /// </summary>
        /// <param name="targetColumn">
        /// The target column.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        string GetFutureDatesClause(string targetColumn);

        /// <summary>
        /// Transform date datatype for an specific database 
        /// in order to metrics calculations works fine.
        /// </summary>
        /// <param name="date">
        /// The date.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        string GetUtfFormatForProvider(DateTime date);

        /// <summary>
        /// The average duration text.
        /// </summary>
        /// <param name="columnName">
        /// The column name.
        /// </param>
        /// <returns>
        /// the duration in a specific format according to database is applied.
        /// </returns>
        string GetAverageDurationText(string columnName);

        /// <summary>
        /// Gets the SQL datepart for the specified column. The possible datepart types are: year, month, day.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="datePart">The date part.</param>
        /// <returns>Return the datepart. e.g. Year(&lt;param&gt;columnName&lt;/param&gt;) for SQL and EXTRACT(...)) for Oracle</returns>
        string GetDatePartClause(string columnName, string datePart);

        /// <summary>
        /// The parameterless overload takes no column, unlike the one that follows it.
        /// </summary>
        string GetDurationClause();

        /// <summary>
        /// Returns the dialect's empty clause, for use where no expression is needed.
        /// </summary>
        string GetEmptyClause();
        string GetDurationClause(string columnName);

        /// <summary>
        /// Average and standard deviation wrap the column in each database's own aggregate syntax.
        /// </summary>
        string GetAverageClause(string columnName);

        string GetStdDevClause(string columnName);

        /// <summary>
        /// Builds the at risk date from the alias and column, in the active database's dialect.
        /// </summary>
        string GetAtRiskDateWithColumn(string alias, string columnName);

        /// <summary>
        /// Builds a date addition expression on the aliased column, in the active database's
        /// dialect.
        /// </summary>
        string GetDateAddClause(string alias, string columnName);
    }
}
