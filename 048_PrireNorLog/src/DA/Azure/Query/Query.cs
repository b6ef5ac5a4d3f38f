/*
 * Describes a table query as plain data: QueryAzure collects Condition objects, each naming a
 * property, a comparison string, a typed Parameter and a string operator that joins it to the
 * other conditions.
 */
using PrireNor.Log.Loggers;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage.Table;
using System;
using System.Collections.Generic;

namespace PrireNor.Log.DA.Azure.Query
{
    public class Condition
    {
        public string NameParameter { get; set; }
        public string QueryComparisons { get; set; }
        public Parameter Parameter { get; set; }
        public string Comparisons { get; set; }

        public Condition(string nameParamter, string queryComprasions, Parameter parameter, string comparisons)
        {
            NameParameter = nameParamter;
            QueryComparisons = queryComprasions;
            Parameter = parameter;
            Comparisons = comparisons;
        }

        /// <summary>
        /// Leaves Comparisons null; QueryAzure.AddCondition fills it in when it copies the
        /// condition.
        /// </summary>
        public Condition(string nameParamter, string queryComprasions, Parameter parameter)
        {
            NameParameter = nameParamter;
            QueryComparisons = queryComprasions;
            Parameter = parameter;
        }
    }
    public class QueryAzure
    {
        public List<Condition> listConditions;

        public QueryAzure()
        {
            listConditions = new List<Condition>();
        }

        /// <summary>
        /// Adds a copy carrying _operator as Comparisons, so the caller's Condition is left
        /// unchanged and any Comparisons it already had is replaced in the stored copy.
        /// </summary>
        public void AddCondition(Condition condition, string _operator)
        {
            listConditions.Add(new Condition(condition.NameParameter, condition.QueryComparisons, condition.Parameter, _operator));
        }

        /// <summary>
        /// Returns the same list instance the field holds, so changes made by the caller affect
        /// this query.
        /// </summary>
        public List<Condition> GetListConditions()
        {
            return listConditions;
        }

    }

    /// <summary>
    /// Type is a free-form string paired with an untyped value; nothing here checks that the two
    /// match.
    /// </summary>
    public class Parameter
    {
        public string Type { get; set; }
        public object Value { get; set; }

        public Parameter(string type, object value)
        {
            Type = type;
            Value = value;
        }
    }
}
