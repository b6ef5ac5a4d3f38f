/*
 * Turns a ChangeSet into a list of QLScript, each a script with parameters.
 */
using System.Collections.Generic;
using Prirenor.Catalog.Entities;

namespace Prirenor.MD.Catalog.QueryLanguage
{
    public interface IScriptGenerator
    {
        List<QLScript> CreateScript(ChangeSet changeSet);
    }
}
