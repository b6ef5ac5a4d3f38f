/*
 * Pairs an entity GUID with the GUID of an attribute; it has no behavior.
 */
using System;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational
{
    public class EntityKeyRelational
    {
        #region Public Properties
        public Guid GuidEnt { get; set; }

        public Guid GuidAttrib { get; set; }

        #endregion Public Properties
    }
}
