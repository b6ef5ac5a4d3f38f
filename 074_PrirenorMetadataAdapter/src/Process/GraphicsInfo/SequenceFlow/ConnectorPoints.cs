/*
 * Holds the guids of transition diagram points collected for deletion. The list starts empty, and
 * ConnectorsPointsHandler appends to it.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.SequenceFlow
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ConnectorPoints : IConnectorPoints
    {
        public ConnectorPoints()
        {
            PointsToDelete = new List<Guid>();
        }

        public List<Guid> PointsToDelete { get; set; }
    }
}
