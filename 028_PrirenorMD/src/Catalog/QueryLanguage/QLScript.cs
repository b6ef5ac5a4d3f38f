/*
 * Pairs script text with its parameter list; Parameters is not initialised and starts null.
 */
using System.Collections.Generic;

namespace Prirenor.MD.Catalog.QueryLanguage
{
    public class QLScript
    {
        public string Script { get; set; }
        public List<QLParameter> Parameters { get; set; }
    }

}
