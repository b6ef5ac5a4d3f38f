/*
 * Registers the SubModule kind at version 0, returning a Schema with no tags and no indexes.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization.Multilanguage
{
    public class SubmoduleObjectRegister : IRegister
    {
        public Objects Type
        {
            get { return Objects.SubModule; }
        }

        public Schema Definition
        {
            get
            {
                List<TagDefinition> tags = new List<TagDefinition>();
                List<IndexDefinition> Indexes = new List<IndexDefinition>();

                // Nothing is added to tags or Indexes before the Schema is built, so both lists
                // reach it empty.
                return new Schema(string.Empty, tags, Indexes, Version, new I18NDefinition());
            }
        }

        public int Version
        {
            get { return 0; }
        }
    }
}
