/*
 * Registers BR_RuleFamily at version 0. Each read of Definition builds new, empty tag and index
 * lists and returns a new Schema on the common mapping definition.
 */
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Schemas = Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    internal class RuleFamilyRegister : IRegister
    {
        public Objects Type
        {
            get { return Objects.BR_RuleFamily; }
        }

        public Schema Definition
        {
            get
            {
                List<TagDefinition> tags = new List<TagDefinition>();
                List<IndexDefinition> indexes = new List<IndexDefinition>();

                // The schema version is taken from the Version property, so changing that getter
                // also changes the version recorded here.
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
