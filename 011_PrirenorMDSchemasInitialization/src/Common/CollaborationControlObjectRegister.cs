/*
 * Registers the CollaborationControlObject kind through IRegister at version 0, with a Schema that
 * has no tags, no indexes and an empty I18NDefinition.
 */
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization.Common
{
    public class CollaborationControlObjectRegister : IRegister
    {
        public Objects Type
        {
            get { return Objects.CollaborationControlObject; }
        }

        public Schema Definition
        {
            get
            {
                List<TagDefinition> tags = new List<TagDefinition>();
                List<IndexDefinition> Indexes = new List<IndexDefinition>();

                // Each read of Definition builds new lists and a new Schema. The schema version
                // comes from the Version property, so the two always match.
                return new Schema(string.Empty, tags, Indexes, Version, new I18NDefinition());
            }
        }

        public int Version
        {
            get { return 0; }
        }
    }
}
