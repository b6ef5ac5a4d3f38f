using System;
using Prirenor.Metadata.Process.AdHoc;

namespace PrireNor.PAL
{
    /// <summary>
    /// The case scope of a live (ad hoc) process, as the XPath solvers, the work engine (017) and
    /// the form renderer (031) see it: the process, the types of its schema properties and file
    /// relations (AdhocCaseScope implements it). It lives beside its
    /// implementation, which every caller references.
    /// </summary>
    public interface IAdhocCaseScope : IScopeable
    {
        Guid GuidAdhocProcess { get; }

        string GetPropertyType(string propertyName);

        AdhocPropertyType? GetAdhocPropertyType(string propertyName);

        IBaseEntity AddRelationFile(string xpathRelation);
    }
}
