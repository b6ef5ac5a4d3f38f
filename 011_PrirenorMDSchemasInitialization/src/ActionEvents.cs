/*
 * Registers the ActionEvents object type at version 0. Each read of Definition allocates new,
 * empty tag and index lists and returns a fresh Schema built on the common mapping definition.
 */
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Schemas= Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    internal class ActionEvents : IRegister
    {
        public Objects Type
        {
            get { return Objects.ActionEvents; }
        }

        public Schema Definition
        {
            get
            {
                List<TagDefinition> tags = new List<TagDefinition>();
                List<IndexDefinition> indexes = new List<IndexDefinition>();

                // The schema reads its version through this.Version, so it carries 0 and follows
                // any change to that getter.
                var schema = new Schema(Schemas.Definitions.CommonMapping, tags, indexes, this.Version, new I18NDefinition());
                return schema;
            }
        }

        public int Version
        {
            get { return 0; }
        }
    }

}
