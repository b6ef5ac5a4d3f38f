/*
 * Holds a built subquery's text and the output parameters whose result columns are encrypted.
 */
using System.Collections.Generic;
using PrireNor.Web.Interfaces.QueryEngine.Model;

namespace PrireNor.WFES.Query
{
    internal class SubQueryResult
    {
        public string SubQuery { get; set; }

        public List<CQueryParam> EncryptedParameters { get; set; }
    }
}
