/*
 * Registers the Vocabulary kind at version 0, with a Schema on Definitions.Vocabulary and no tags
 * or indexes.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    class VocabularyRegister : IRegister
    {
        /**************************** IRegister methods ****************************/
        #region IRegister

        public Objects Type
        {
            get { return Objects.Vocabulary; }
        }

        public Schema Definition
        {
            get
            {
                // Kept empty: no tag definitions are added before the Schema is built.
                List<TagDefinition> tags = new List<TagDefinition>();

                //Add definition index
                List<IndexDefinition> Indexes = new List<IndexDefinition>();

                // Version and a new I18NDefinition are passed as in the other registers, and a new
                // Schema is returned on each read.
                return new Schema(Definitions.Vocabulary, tags, Indexes, Version, new I18NDefinition());
            }
        }

        public int Version
        {
            get { return 0; }
        }

        #endregion
        /**************************** End IRegister methods ************************/
    }
}
