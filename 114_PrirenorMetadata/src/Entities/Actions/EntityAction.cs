using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Entities.Actions
{
    /// <summary>
    /// An action offered on an entity (create, update, ...), with when, who and how it applies.
    /// </summary>
    public class EntityAction : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.EntityAction; }
        }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public EntityActionType Action { get; set; }

        public EntityActionMode Mode { get; set; }

        public MultiplicityType? Multiplicity { get; set; }

        public bool Enabled { get; set; }
        // The action's form opens read-only (035's EntityActionsExpression lists it).
        public bool FormReadOnly { get; set; }

        public Guid? Collection { get; set; }

        public WhenEntityAction When { get; set; }

        public WhoEntityAction Who { get; set; }

        public IEnumerable<string> Tags { get; set; }
    }
}
