/*
 * The result of grouping rows by period: the period label plus either a count or an average. It
 * can also order its label against another label.
 */
using System;
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
internal class GroupModel : IComparable<GroupLabel>
{
    /// <summary>
    /// Count and average are both always written, so a count group also carries average 0, and an
    /// average group carries count 0.
    /// </summary>
    [JsonProperty(PropertyName = "count")]
    public int Count { get; set; }
    [JsonProperty(PropertyName = "average")]
    public double Average { get; set; }
    [JsonProperty(PropertyName = "label")] 
    public GroupLabel Label { get; set; }

    /// <summary>
    /// Compares this group's label with another label by year, then month, then day, and returns 1,
    /// -1 or 0. For example, month 3 against month 5 in the same year gives -1 at the month step.
    /// Labels that leave Month or Day at zero compare as equal on that part.
    /// </summary>
    public int CompareTo(GroupLabel other)
    {
        if (Label.Year > other.Year)
        {
            return 1;
        }

        if (Label.Year < other.Year)
        {
            return -1;
        }

        if (Label.Year == other.Year)
        {
            if (Label.Month > other.Month)
            {
                return 1;
            }
            if (Label.Month < other.Month)
            {
                return -1;
            }
            if (Label.Month == other.Month)
            {
                if (Label.Day > other.Day)
                {
                    return 1;
                }

                if (Label.Day < other.Day)
                {
                    return -1;
                }

                if (Label.Day == other.Day)
                {
                    return 0;
                }
            }
        }

        return 0;
    }
}
}
