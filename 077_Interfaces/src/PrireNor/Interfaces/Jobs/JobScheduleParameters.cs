/*
 * Immutable set of job schedule settings: required fields are plain values and every optional one
 * is stored as a LanguageExt Option. The constructor takes nullable arguments defaulting to null
 * and turns each into Some or None, so callers pass only what applies. Deriving from Record gives
 * value equality and hashing across all fields.
 */
using System;
using LanguageExt;

namespace Prirenor.Interfaces.Jobs
{
    public class JobScheduleParameters : Record<JobScheduleParameters>
    {
        public readonly int IdJob;
        public readonly string SchName;
        public readonly bool SchRecurring;
        public readonly DateTime SchStartDate;
        public readonly string WeeklyMask;
        public readonly Option<int> SchOccurs;
        public readonly Option<DateTime> SchEndDate;
        public readonly Option<int> IdSchType;
        public readonly Option<int> SchTypeValue;
        public readonly Option<int> MonthlyFrequency;
        public readonly Option<int> IdMonthlyWeekday;
        public readonly Option<int> IdJobSchFrequency;
        public readonly Option<int> FrequencyTime;

        /// <summary>
        /// Every optional argument follows the same rule: a value becomes Some, null becomes None;
        /// for example schOccurs 5 gives Some(5) and an omitted schEndDate gives None. SchName and
        /// WeeklyMask are stored as given, even if null.
        /// </summary>
        public JobScheduleParameters(
            int idJob, string schName, bool schRecurring, DateTime schStartDate, string weeklyMask,
            int? schOccurs = null, DateTime? schEndDate = null, int? idSchType = null, int? schTypeValue = null,
            int? monthlyFrequency = null, int? idMonthlyWeekday = null, int? idJobSchFrequency = null,
            int? frequencyTime = null)
        {
            IdJob = idJob;
            SchName = schName;
            SchRecurring = schRecurring;
            SchStartDate = schStartDate;
            WeeklyMask = weeklyMask;
            SchOccurs = schOccurs.HasValue ? (Option<int>)schOccurs.Value : Option<int>.None;
            SchEndDate = schEndDate.HasValue ? (Option<DateTime>)schEndDate.Value : Option<DateTime>.None;
            IdSchType = idSchType.HasValue ? (Option<int>)idSchType.Value : Option<int>.None;
            SchTypeValue = schTypeValue.HasValue ? (Option<int>)schTypeValue.Value : Option<int>.None;
            MonthlyFrequency = monthlyFrequency.HasValue ? (Option<int>)monthlyFrequency.Value : Option<int>.None;
            IdMonthlyWeekday = idMonthlyWeekday.HasValue ? (Option<int>)idMonthlyWeekday.Value : Option<int>.None;
            IdJobSchFrequency = idJobSchFrequency.HasValue ? (Option<int>)idJobSchFrequency.Value : Option<int>.None;
            FrequencyTime = frequencyTime.HasValue ? (Option<int>)frequencyTime.Value : Option<int>.None;
        }
    }
}
