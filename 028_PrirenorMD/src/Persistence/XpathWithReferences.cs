/*
 * Pairs a BaXpath with a list of catalog references; the constructor stores both as given and each
 * stays settable.
 */
using Prirenor.Catalog.Entities;
using System.Collections.Generic;

namespace Prirenor.MD.Persistence
{
    public class XpathWithReferences
    {
        public XpathWithReferences(BaXpath baXpath, List<Reference> references)
        {
            BaXpath = baXpath;
            References = references;
        }
        public BaXpath BaXpath { get; set; }

        public List<Reference> References { get; set; }
    }
}
