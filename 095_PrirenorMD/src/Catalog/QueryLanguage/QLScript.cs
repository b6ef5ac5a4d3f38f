/*
 * Pairs a query-language script text with its list of QLParameter values.
 */
namespace Prirenor.MD.Catalog.QueryLanguage
{
    using System.Collections.Generic;

    public class QLScript
    {
        public string Script { get; set; }
        public List<QLParameter> Parameters { get; set; }
    }
}
