/*
 * Contract that creates delete adapter actions, either from a change set action or, for connector
 * points, group-by XPath items and multi-instance properties, from a bare Guid.
 */
using Prirenor.Catalog.Entities;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using System;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process
{
    internal interface IDeleteAdapterActionBuilder
    {
        AdapterAction Build(ChangeSetAction changeSetAction);
        AdapterAction BuildConnectorPoint(Guid guidTransitionDiagram);
        AdapterAction BuildGroupByXpathAction(Guid guidGroupByXpath);
        AdapterAction BuildMultiInstanceProperty(Guid multiInstancePropertyId);
    }
}
