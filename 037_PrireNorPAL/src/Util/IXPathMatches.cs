/*
 * Finds string matches in text; the ref parameter lets an implementation replace the caller's
 * text.
 */
using System.Collections.Generic;

namespace PrireNor.PAL.Util
{
    internal interface IXPathMatches
    {
        List<string> matches(ref string text);
    }
}
