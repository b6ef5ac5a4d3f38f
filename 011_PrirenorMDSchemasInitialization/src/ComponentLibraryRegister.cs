/*
 * Registers BR_ComponentLibrary at version 0. Every read of Definition allocates new, empty tag
 * and index lists and returns a new Schema on the common mapping definition.
 */
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Schemas = Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    internal class ComponentLibraryRegister : IRegister
    {
        public Objects Type
        {
            get { return Objects.BR_ComponentLibrary; }
        }

        public Schema Definition
        {
            get
            {
                List<TagDefinition> tags = new List<TagDefinition>();
                List<IndexDefinition> indexes = new List<IndexDefinition>();

                // The version passed in comes from the Version property, which keeps both values
                // in step.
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
