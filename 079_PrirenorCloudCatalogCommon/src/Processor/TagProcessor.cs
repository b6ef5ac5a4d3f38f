/*
 * Fills a catalog object's tag list from its JSON content, using the tag definitions the
 * definition manager returns for the object's type. Process replaces the list and calls ProcessTag
 * once per definition. ProcessTag walks a dotted source path through the JSON and yields a tag
 * only when the path ends at a value it can read as a string.
 */
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using ServiceStack.Text;
using System;
using System.Collections.Generic;

namespace Prirenor.Cloud.Catalog.Common.Processor
{
    class TagProcessor : ITagProcessor
    {
        private readonly ObjectDefinitionManager _objectDefinitionManager;

        public TagProcessor(ObjectDefinitionManager objectDefinitionManager)
        {
            _objectDefinitionManager = objectDefinitionManager;
        }

        public void Process(CatalogObject catalogObject)
        {
            // Deleted objects keep whatever Tags they already had, and so do types with no
            // definitions below.
            if (catalogObject.Deleted)
            {
                return;
            }

            var tags = _objectDefinitionManager.GetTagsByDefinition(catalogObject.Type);
            if (tags == null)
            {
                return;
            }

            // From here the list is rebuilt from scratch, so a tag whose path no longer matches is
            // dropped. When the content is not JSON, the list ends up empty.
            catalogObject.Tags = new List<Common.CatalogObject.Tag>();
            foreach (var tag in tags)
            {
                if (catalogObject.GetContentAsJson() != null)
                {
                    CatalogObject.Tag tagObject = ProcessTag(catalogObject.GetContentAsJson(), tag);
                    if (tagObject != null)
                    {
                        catalogObject.Tags.Add(tagObject);
                    }
                }
            }
        }

        private CatalogObject.Tag ProcessTag(JsonObject content, ObjectDefinitionManager.Tag tag)
        {
            // The first segment is skipped because the loop starts at 1, and content itself is the
            // starting object. For "x.address.city", content["address"] is read as an object and
            // then its "city" as a string. A one-segment source never enters the loop and gives no
            // tag.
            var jsonSource = tag.Source.Split('.');
            JsonObject tagContent = content;
            string value = null;
            for (int i = 1; i < jsonSource.Length; ++i)
            {
                if (tagContent != null && tagContent.ContainsKey(jsonSource[i]))
                {
                    if (i == jsonSource.Length - 1)
                    {
                        value = tagContent.Get<string>(jsonSource[i]);
                    }
                    else
                    {
                        tagContent = tagContent.Get<JsonObject>(jsonSource[i]);
                    }
                }
                else
                {
                    // A missing key anywhere along the path, or a null object partway, drops this
                    // tag.
                    return null;
                }
            }

            if (value == null)
            {
                return null;
            }

            return new CatalogObject.Tag
            {
                Name = tag.Name,
                Type = tag.Id,
                Value = value
            };
        }
    }
}
