/*
 * Processes catalog objects under one root; fromReindexation defaults to false.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Cloud.Catalog.Common.Processor
{
    public interface IIndexProcessor
    {
        void Process(Guid root, List<CatalogObject> catalogObject, bool fromReindexation = false);
    }
}
