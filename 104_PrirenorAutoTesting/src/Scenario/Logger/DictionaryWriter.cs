/*
 * Wraps a dictionary so that CsvLogger can format it as one field; ToString joins the entries as
 * key:value pairs separated by '|' and escapes the result.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Prirenor.AutoTesting.Scenario.Logger
{
    internal class DictionaryWriter
    {
        private readonly IDictionary _dic;

        public DictionaryWriter(IDictionary dic)
        {
            _dic = dic;
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            // Only IDictionary<string, string> works; other dictionaries throw
            // InvalidCastException.
            var iDic = (IDictionary<string, string>)_dic;
            foreach (var element in iDic)
            {
                builder.AppendFormat("{0}:{1}|", element.Key, element.Value);
            }
            // Drops the trailing '|', so entries a=1 and b=2 give "a:1|b:2".
            if (builder.Length >= 1)
                builder.Length -= 1;
            return Utils.EscapeString(builder.ToString());
        }
    }
}
