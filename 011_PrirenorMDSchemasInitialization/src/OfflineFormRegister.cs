/*
 * Registers OfflineForm at version 0. On each read, Definition builds two property tags with fixed
 * Guids, a numeric one on $.version and a string one on the default i18n display name. It returns
 * them in a Schema whose first argument is an empty string.
 */
using System;
using Prirenor.Catalog;
using Schemas = Prirenor.MD.Schemas.Schemas;
using System.Collections.Generic;
using Prirenor.Catalog.Tags.Entities;

namespace Prirenor.MD.Schemas.Initialization
{
    internal class OfflineFormRegister : IRegister
    {
        public Objects Type
        {
            get { return Objects.OfflineForm; }
        }

        public Schema Definition
        {
            get
            {
                List<TagDefinition> tags = new List<TagDefinition>();

                // The path is JSON-path style, and the value it reaches is indexed as Numeric.
                TagDefinition version = new TagProperty(new Guid("EF85A571-938F-4702-82DB-0BC2CF0F8A8B"),"Version", "$.version", IndexDataType.Numeric);
                tags.Add(version);

                // The path reaches displayName.i18n.default under properties, so only the default
                // display name is captured, as a string.
                TagDefinition displayNameValue = new TagProperty(
                    new Guid("FC6F0081-866F-4D25-BD31-ADDC8D38CE6E"),"DisplayNameValue",
                    "$.properties.displayName.i18n.default", 
                    IndexDataType.String);
                tags.Add(displayNameValue);

                // Both tags live in tags, and the separate index definition list stays empty.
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
