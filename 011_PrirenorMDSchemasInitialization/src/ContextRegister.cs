/*
 * Describes the Context object type. Definition creates four tags of different kinds, each with a
 * fixed Guid and a path into the Context document. It collects them in a new list and returns a
 * Schema over the Context definition with no index definitions, at version 0.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Schemas = Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    internal class ContextRegister : IRegister
    {
        public Objects Type
        {
            get { return Objects.Context; }
        }

        public Schema Definition
        {
            get
            {
                List<TagDefinition> tags = new List<TagDefinition>();

                // The four kinds are a reference on the entity Id, a string index on the name, an
                // XPath tag and a dynamic reference on IdVocabulary.
                TagDefinition contextEntityReference = new TagReference(new Guid("9F54BB76-E0BF-4108-BBAE-0B6853212939"),
                    "ContextEntityReferenceTag", "Context/Entity/Id");
                TagDefinition contextIndex = new TagIndex(new Guid("64ED24E2-88BF-40B8-B11E-A4F550F8F05F"), "ContextNameIndex",
                    "Context/Name", IndexDataType.String);
                TagDefinition contextXpath = new TagXPath(new Guid("59B9F6A6-E2AF-4B95-A809-15ABD9636DBD"), "xpathContext",
                    "Context/XPath");
                TagDefinition contextIdVocabularyXpath = new TagDynamicReference(new Guid("EE6EE076-BACB-4509-A3D4-EDC519F1AE6E"),
                    "contextIdVocabularyTag", "Context/IdVocabulary");

                // The adding order differs from the creation order, so the list holds the name
                // index first, then the XPath tag, the entity reference and the dynamic reference.
                tags.Add(contextIndex);
                tags.Add(contextXpath);
                tags.Add(contextEntityReference);
                tags.Add(contextIdVocabularyXpath);

                // Name indexing goes through the TagIndex above, so this list is left empty.
                List<IndexDefinition> indexes = new List<IndexDefinition>();

                var schema = new Schema(Schemas.Definitions.Context, tags, indexes, this.Version, new I18NDefinition());
                return schema;
            }
        }

        public int Version
        {
            get { return 0; }
        }
    }

}
