/*
 * Registers the PrirenorLocalization kind at version 0. Its Schema has no tags, no indexes and an
 * empty I18NDefinition.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization.Multilanguage
{
    public class PrirenorLocalizationRegister : IRegister
    {
        public Objects Type
        {
            get { return Objects.PrirenorLocalization; }
        }

        public Schema Definition
        {
            get
            {
                List<TagDefinition> tags = new List<TagDefinition>();
                List<IndexDefinition> Indexes = new List<IndexDefinition>();

                // Builds the same Schema as LanguageObjectRegister and ModuleObjectRegister; only
                // Type differs.
                return new Schema(string.Empty, tags, Indexes, Version, new I18NDefinition());
            }
        }

        public int Version
        {
            get { return 0; }
        }
    }
}
