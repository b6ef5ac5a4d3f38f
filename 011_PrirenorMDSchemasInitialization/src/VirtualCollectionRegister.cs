/*
 * Registers the VirtualCollection kind at version 0, with a Schema that has no tags and no
 * indexes.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    class VirtualCollectionRegister : IRegister
    {
        #region IRegister

        public Objects Type
        {
            get { return Objects.VirtualCollection; }
        }

        public Schema Definition
        {
            get
            {
                List<TagDefinition> tags = new List<TagDefinition>();
                List<IndexDefinition> Indexes = new List<IndexDefinition>();

                // Uses Definitions.CommonMapping, the same definition MappingRegister passes, so a
                // change there reaches both kinds.
                return new Schema(Definitions.CommonMapping, tags, Indexes, Version, new I18NDefinition());
            }
        }

        /// <summary>
        /// Expression-bodied form of the same constant 0 that the other registers return.
        /// </summary>
        public int Version => 0;

        #endregion IRegister
    }
}
