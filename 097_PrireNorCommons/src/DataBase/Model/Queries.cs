/*
 * Holds one SQL query per table name in a dictionary and hands each pair to a caller-supplied
 * action. AddQuery throws ArgumentException for a repeated table name. The action passed to
 * DoInQueries must not add queries to the same instance, because changing the dictionary during
 * enumeration throws.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Commons.DataBase.Model
{
    public class Queries
    {
        private Dictionary<string, string> _dictionary;

        public Queries()
        {
            this._dictionary = new Dictionary<string, string>();
        }

        public void AddQuery(string tableName, string query)
        {
            _dictionary.Add(tableName, query);
        }

        public void DoInQueries(Action<string, string> action)
        {
            foreach (string key in _dictionary.Keys)
            {
                action.Invoke(key, _dictionary[key]);
            }
        }
    }
}
