/*
 * Registers the Query object type at version 0. Each Definition read creates two property tags
 * with fixed Guids, a numeric tag on $.version and a string tag on the default i18n display name.
 * It returns them in a new Schema whose first argument is an empty string.
 */
using System;
using Prirenor.Catalog;
using Schemas = Prirenor.MD.Schemas.Schemas;
using System.Collections.Generic;
using Prirenor.Catalog.Tags.Entities;

namespace Prirenor.MD.Schemas.Initialization
{
    internal class QueryRegister : IRegister
    {
        public Objects Type
        {
            get { return Objects.Query; }
        }

        public Schema Definition
        {
            get
            {
                List<TagDefinition> tags = new List<TagDefinition>();

                // This tag has the same name and path as the OfflineForm version tag but a
                // different Guid.
                TagDefinition version = new TagProperty(new Guid("E5A336F3-7171-4F6B-B5E5-DD2F756A5144"),"Version", "$.version", IndexDataType.Numeric);
                tags.Add(version);

                // Only the default display name under properties.displayName.i18n is read, and it
                // is indexed as a string.
                TagDefinition displayNameValue = new TagProperty(
                    new Guid("FB6BA8A3-5C9B-4EB2-90A6-718A9BBF0253"),"DisplayNameValue",
                    "$.properties.displayName.i18n.default", 
                    IndexDataType.String);
                tags.Add(displayNameValue);

                // Both property tags sit in tags, so the index definition list stays empty.
                List<IndexDefinition> indexes = new List<IndexDefinition>();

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
