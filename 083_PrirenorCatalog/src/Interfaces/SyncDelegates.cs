/*
 * Callback types for sync progress: the changed catalog objects, and split-iteration counts.
 */
using System.Collections.Generic;

namespace Prirenor.Catalog.Interfaces
{
    public delegate void OnSyncObjectsTree(List<CatalogObject> changedObjects);

    public delegate void OnSyncSplit(int actualIteration, int iterationCount);
}
