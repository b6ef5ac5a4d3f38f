/*
 * Publicly registers TaskActions at version 0. Each read of Definition returns a new Schema with
 * empty tag and index lists.
 */
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Schemas= Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    public class TaskActionsRegister : IRegister
    {
        public Objects Type
        {
            get { return Objects.TaskActions; }
        }

        public Schema Definition
        {
            get
            {
                List<TagDefinition> tags = new List<TagDefinition>();
                List<IndexDefinition> indexes = new List<IndexDefinition>();

                // An empty string is passed where the common-mapping registers pass
                // Schemas.Definitions.CommonMapping.
                var schema = new Schema(string.Empty, tags, indexes, this.Version, new I18NDefinition());
                return schema;
            }
        }

        public int Version
        {
            get { return 0; }
        }
    }

}
