/*
 * Looks up the name response for an object identified by a Guid.
 */
using System;

namespace Prirenor.RulesAnalysis.Loaders
{
    public interface IObjNameLoader
    {
        ObjNameResponse GetObjName(Guid reference);
    }
}
