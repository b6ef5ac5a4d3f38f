/*
 * Registers the MappingResource kind at version 0, with a Schema made from a single string
 * argument.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;

namespace Prirenor.MD.Schemas.Initialization.Common
{
    class MappingResourceRegister : IRegister
    {
        public Objects Type
        {
            get { return Objects.MappingResource; }
        }

        public Schema Definition
        {
            get
            {
                // Only the string is passed here, so Version is not handed to this Schema.
                return new Schema(string.Empty);
            }
        }

        public int Version
        {
            get { return 0; }
        }
    }
}
