/*
 * Turns a ChangeSet for a workspace into QLScript items, and exposes pending blob updates through
 * a getter and a separate clear call.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog.Entities;

namespace Prirenor.MD.Catalog.QueryLanguage
{
    public interface IScriptGenerator
    {
        List<QLScript> CreateScript(ChangeSet changeSet, Guid workSpace);

        List<CatalogBlobUpdate> GetBlobUpdates();

        void CleanBlobUpdates();
    }
}
