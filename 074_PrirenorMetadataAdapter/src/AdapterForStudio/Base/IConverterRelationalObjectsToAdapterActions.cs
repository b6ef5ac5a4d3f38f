/*
 * Contract that turns a list of relational objects into a list of adapter actions.
 */
using Prirenor.Catalog.Entities;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    internal interface IConverterRelationalObjectsToAdapterActions
    {
        List<AdapterAction> Convert(List<IRelationalObject> relationalObjects);
    }
}
