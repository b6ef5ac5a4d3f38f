/*
 * Contract that maps an integer attribute id to its GUID, if one exists.
 */
using System;
using LanguageExt;

namespace PrireNor.Resources.Interfaces
{
    public interface IGuidUtilService
    {
        Option<Guid> GetAttributeGuidById(int idAttribute);
    }
}
