using PrireNor.PALII;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Cache.Entities;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Interop.DocumentTemplates;
using Prirenor.MD.BusinessLogic;
using Prirenor.MD.BusinessLogic.DocumentTemplates;
using PrireNor.Cache;
using PrireNor.EntityManager;
using PrireNor.PAL.Util;
using PrireNor.Web.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PrireNor.DocumentTemplates.Factory
{
    /// <summary>
    /// Tag factory implementation
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class TagFactory : ITagFactory
    {
        /// <summary>
        /// Substitution string for the current date
        /// </summary>
        private const string TODAY_DATE_LONG = "TodayDateLong";
        /// <summary>
        /// Substitution string for the current date
        /// </summary>
        private const string TODAY_DATE_SHORT = "TodayDateShort";
        /// <summary>
        /// Substitution string for a constant string
        /// </summary>
        private const string CONSTANT_STRING = "ConstantString";
        /// <summary>
        /// Substitution string for a constant number
        /// </summary>
        private const string CONSTANT_NUMBER = "ConstantNumber";

        /// <summary>
        /// Substitution string for the case id
        /// </summary>
        private const string CASE_ID = "CaseId";

        /// <summary>
        /// Substitution string for the case number
        /// </summary>
        private const string CASE_NUMBER = "CaseNumber";

        /// <summary>
        /// Entity cache manager
        /// </summary>
        private readonly IEntityCache _entityCache;

        /// <summary>
        /// Tag factory constructor
        /// </summary>
        /// <param name="entityCache">Entity cache manager</param>
        public TagFactory(IEntityCache entityCache)
        {
            _entityCache = entityCache;
        }

        /// <summary>
        /// Add the specified contained tag into tabled
        /// </summary>
        private void AddLinkToTabledTag(Entity contextEntity, List<ITag> tags, TemplateMappingItemJson item, string containerName, string sheetName)
        {
            List<ITag> tempTags;
            TabledTag lastTabledTag = null;
            TabledTag createdTag = null;

            // Walks the container path one segment at a time, reusing a tabled tag whose name
            // matches and creating a missing one, so links that share a container end up as
            // columns of the same nested tag. For "Orders.Lines" the column goes into tag "Lines"
            // nested inside tag "Orders".
            var xpathParts = containerName.Split('.');
            var currentTags = tags;
            for (int x = 0; x < xpathParts.Length; x++)
            {
                createdTag = null;
                foreach (NamedTag parseTag in currentTags)
                {
                    if (parseTag.TagName.Equals(xpathParts[x]))
                    {
                        // A matching name that is not a TabledTag gives null here, and the next
                        // Columns access throws.
                        createdTag = parseTag as TabledTag;
                        lastTabledTag = createdTag;
                        // Columns is an array, so a copy is taken as a list; any tag added to this
                        // level must be written back through Columns to be kept.
                        currentTags = new List<ITag>(createdTag.Columns);
                        break;
                    }
                }

                // If not exists the tabled tag is create 
                if (createdTag == null)
                {
                    createdTag = new TabledTag(xpathParts[x], new ITag[0]);

                    if (!string.IsNullOrEmpty(sheetName))
                    {
                        // Only newly created tags receive the sheet name; a tag found by name
                        // keeps the properties it was first created with.
                        createdTag.Properties.Add("sheet-name", sheetName);
                    }

                    // Add the tag to the container
                    if (lastTabledTag == null)
                    {
                        tags.Add(createdTag);
                    }
                    else
                    {
                        currentTags.Add(createdTag);
                        // The child list is a copy, so the parent's Columns array is replaced to
                        // hold the new tag.
                        lastTabledTag.Columns = currentTags.ToArray();
                    }

                    // Recover the tags list for next iteration
                    lastTabledTag = createdTag;
                    currentTags = new List<ITag>(createdTag.Columns);
                }
            }

            // Add the column
            tempTags = new List<ITag>(createdTag.Columns)
            {
                CreateContainedTag(GetInnerXpath(item.ToField.Xpath), item, contextEntity)
            };
            // The column is appended to the innermost tag of the path; an empty container name
            // still yields one tag, named with the empty string.
            createdTag.Columns = tempTags.ToArray();
        }

        /// <summary>
        /// Creates an array of <see cref="ITag" />  filled with a <see cref="CatalogTag" /> and/or <see cref="LiteralTag"/>  and/or  <see cref="TabledTag" /> for each ContainerTag XPath in the mapping
        /// </summary>
        /// <param name="catalogMapping">Document mapping</param>
        /// <param name="template">Template object</param>
        /// <param name="contextEntity">Case entity</param>
        /// <returns>
        /// A list of <see cref="ITag" /> with elements of type <see cref="LiteralTag" /> or <see cref="TabledTag" /> for each ContainterTag found in <paramref name="catalogMapping" />
        /// </returns>
        public ITag[] CreateMappedTags(TemplateMappingJson catalogMapping, DocumentTemplateJson template, Entity contextEntity)
        {
            // Creates the list to store the tag elements
            var tags = new List<ITag>();

            // Tells if the template used for the merge is an xlsx. A xlsx template is very different from other file types
            var isXlsTemplate = (template != null) && ((template.Format == "XLSX") || (template.Format == "XLTX"));

            // Links keep their mapping order, so the first link to name a container decides where
            // that tabled tag sits in the result.
            foreach (TemplateMappingItemJson item in catalogMapping.Links)
            {
                // AlwaysMap links produce no tag here.
                if (item.ToField.MappingType == MappingTypes.AlwaysMap)
                {
                    continue;
                }

                var tagName = GetTagName(item.ToField.Xpath);

                // Mapping types other than ContainedTag, TabledTag and LookupTag add nothing.
                switch (item.ToField.MappingType)
                {
                    // Add the simple tag
                    case MappingTypes.ContainedTag:

                        // The tag name is the last xpath segment; "Sheet1.Name" gives "Name".
                        var literTag = CreateContainedTag(GetInnerXpath(item.ToField.Xpath),
                            item,
                            contextEntity);
                        if (isXlsTemplate)
                        {
                            // For spreadsheets the first xpath segment is the sheet name, so
                            // "Sheet1.Name" sets "sheet-name" to "Sheet1".
                            literTag.Properties.Add("sheet-name", GetSheetName(item.ToField.Xpath));
                        }

                        tags.Add(literTag);

                        break;

                    case MappingTypes.TabledTag:
                    case MappingTypes.LookupTag:
                        // LookupTag links are placed as table columns exactly like TabledTag
                        // links.
                        AddLinkToTabledTag(contextEntity, tags, item,
                            GetContainerName(item.ToField.Xpath, isXlsTemplate),
                            isXlsTemplate ? GetSheetName(item.ToField.Xpath) : null);
                        break;
                }
            }
            // Return the analyzed mapping tags
            return tags.ToArray();
        }

        /// <summary>
        /// Creates a <see cref="NamedTag"/> object.
        /// </summary>
        /// <param name="tagName">Name of the tag.</param>
        /// <param name="item">The item.</param>
        /// <returns>The new <see cref="NamedTag"/> object</returns>
        private NamedTag CreateContainedTag(string tagName, TemplateMappingItemJson item, CEntity contextEntity)
        {
            NamedTag tag = new LiteralTag(tagName);
            // Without a source xpath the tag stays a literal with no value formatter set.
            if (item != null && item.FromField != null && item.FromField.Xpath != null && !string.IsNullOrEmpty(item.FromField.Xpath.Xpath))
            {
                var att = GetXpath(contextEntity, item.FromField.Xpath.Xpath);
                // Picture attributes become image tags, except when the path ends in ".fileName",
                // which keeps the file name as text. Paths ending in ".data" and bare paths both
                // give an image.
                if ((att != null && att.AttributeType.IsImageUpload && item.FromField.Xpath.Xpath.EndsWith(".data")) ||
                    (att != null && att.AttributeType.IsImageUpload && !item.FromField.Xpath.Xpath.EndsWith(".data") && !item.FromField.Xpath.Xpath.EndsWith(".fileName")))
                {
                    tag = new ImageTag(tagName);
                }
                else
                {
                    // A missing attribute falls through to HTML string formatting.
                    if (att!= null && att.AttributeType.IsBoolean)
                    {
                        tag.FormatForValues = new YesNoStringFormater();
                    }
                    else
                    {
                        tag.FormatForValues = new StringHtmlFormater();
                    }
                }
            }

            return tag;
        }

        private CAttribute GetXpath(CEntity contextEntity, string xpath)
        {
            CAttribute foundAttribute = null;
            // The lookup result is ignored; foundAttribute stays null when nothing is found.
            BACEntityManagerUtil.TryGetEMAttXPath(contextEntity, xpath, out foundAttribute);
            return foundAttribute;
        }

        /// <summary>
        /// Creates a <see cref="NamedTag" /> object
        /// </summary>
        /// <param name="tagName">Tag name</param>
        /// <param name="item">Template mapping item</param>
        /// <param name="contextEntity">Case entity</param>
        /// <returns>A <see cref="NamedTag" />  that will represent a image or literal tag</returns>
        private NamedTag CreateContainedTag(string tagName, TemplateMappingItemJson item, Entity contextEntity)
        {
            NamedTag tag = new LiteralTag(tagName);
            if (item != null && item.FromField != null && item.FromField.Xpath != null && !string.IsNullOrEmpty(item.FromField.Xpath.Xpath))
            {
                var att = GetXpath(contextEntity, item.FromField.Xpath.Xpath);
                // Same image rule as the CEntity overload, using AttribType.Picture in place of
                // IsImageUpload.
                if ((att != null && att.AttribType == AttribType.Picture && item.FromField.Xpath.Xpath.EndsWith(".data")) ||
                    (att != null && att.AttribType == AttribType.Picture && !item.FromField.Xpath.Xpath.EndsWith(".data") && !item.FromField.Xpath.Xpath.EndsWith(".fileName")))
                {
                    tag = new ImageTag(tagName);
                }
                else
                {
                    // Booleans are written as yes/no text; every other found or missing attribute
                    // uses HTML string formatting.
                    if (att != null && att.AttribType == AttribType.Boolean)
                    {
                        tag.FormatForValues = new YesNoStringFormater();
                    }
                    else
                    {
                        tag.FormatForValues = new StringHtmlFormater();
                    }
                }
            }

            return tag;
        }

        /// <summary>
        /// Gets the xpath.
        /// </summary>
        /// <param name="contextEntity">The root entity.</param>
        /// <param name="xpath">The xpath.</param>
        /// <returns>The last xpath</returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.ArgumentException"></exception>
        private Attrib GetXpath(Entity contextEntity, string xpath)
        {
            if (null == contextEntity)
            {
                throw new ArgumentNullException("contextEntity");
            }

            // The entity Id keys the operation cache, so an entity without one is rejected up
            // front.
            if (!contextEntity.Id.HasValue)
            {
                throw new ArgumentException("Received entity parameter without an Id", "contextEntity");
            }

            if (null == xpath)
            {
                throw new ArgumentNullException("xpath");
            }

            Entity currentEntity = contextEntity;
            Attrib foundAttribute = null;

            // Each segment is first matched against the current entity's attributes and then
            // against its facts. A related entity or a fact's right entity becomes the base for
            // the next segment. The last attribute matched is returned, even when later segments
            // match only facts or nothing at all.
            foreach (var xpathPart in xpath.Split('.'))
            {
                // Attribute lists are cached per entity Id, so repeated links to the same entity
                // read the metadata cache once per operation.
                var attribsFromCache = (List<Attrib>)CCacheManager.OperationCache?.GetData("MappingDocument", currentEntity.Id.ToString());
                if (attribsFromCache == null)
                {
                    if (currentEntity.Id.HasValue)
                    {
                        attribsFromCache = new List<Attrib>(_entityCache.GetAttributes(currentEntity.Id.Value));
                        // If OperationCache is null here, this call throws, even though the read
                        // above tolerates null.
                        CCacheManager.OperationCache.Add("MappingDocument", currentEntity.Id.ToString(), attribsFromCache);
                    }
                }

                var foundAttrib = attribsFromCache?.FirstOrDefault(a => a.CatalogName.Equals(xpathPart));
                if (foundAttrib != null)
                {
                    foundAttribute = foundAttrib;
                    if (foundAttrib.RelatedEntity != null)
                    {
                        // Only entities reached through a related attribute are followed; an
                        // attribute without one leaves the current entity unchanged for the next
                        // segment.
                        currentEntity = _entityCache.GetEntity(foundAttrib.RelatedEntity.Value);
                    }
                }
                else
                {
                    // Facts use their own cache region, so attribute and fact lists for the same
                    // Id do not collide.
                    var factList = (List<Fact>)CCacheManager.OperationCache.GetData("MappingDocumentFactList", currentEntity.Id.ToString());
                    if (factList == null)
                    {
                        if (currentEntity.Id.HasValue)
                        {
                            factList = new List<Fact>(_entityCache.GetFacts(currentEntity.Id.Value));
                            CCacheManager.OperationCache.Add("MappingDocumentFactList", currentEntity.Id.ToString(), factList);
                        }
                    }

                    var connection = factList?.FirstOrDefault(a => a.CatalogName.Equals(xpathPart));
                    if (connection != null)
                    {
                        // An unmatched segment leaves the current entity as it was and the walk
                        // continues.
                        currentEntity = _entityCache.GetEntity(connection.RightEntity);
                    }
                }
            }

            return foundAttribute;
        }

        /// <summary>
        /// Gets the name of the tag.
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <returns></returns>
        private string GetTagName(string xpath)
        {
            var xpathParts = xpath.Split('.');
            return xpathParts[xpathParts.Length - 1];
        }

        /// <summary>
        /// Gets the name of the sheet.
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <returns></returns>
        private string GetSheetName(string xpath)
        {
            var xpathParts = xpath.Split('.');
            return xpathParts[0];
        }

        /// <summary>
        /// Gets the name of the tabled tag.
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <param name="isXlsTemplate">if set to <c>true</c> [is XLS template].</param>
        /// <returns></returns>
        private string GetContainerName(string xpath, bool isXlsTemplate)
        {
            if (isXlsTemplate)
            {
                // Spreadsheet paths drop the leading sheet segment as well as the trailing field:
                // "Sheet1.Orders.Lines.Qty" gives "Orders.Lines".
                string xpathWithoutSheet = xpath.Substring(xpath.IndexOf('.') + 1);
                // A path with fewer than three segments makes LastIndexOf return -1, and Substring
                // then throws.
                return xpathWithoutSheet.Substring(0, xpathWithoutSheet.LastIndexOf('.'));
            }
            else
            {
                // Non-spreadsheet paths drop only the field: "Orders.Qty" gives "Orders". A path
                // without a dot makes Substring throw.
                return xpath.Substring(0, xpath.LastIndexOf('.'));
            }
        }

        /// <summary>
        /// Gets the inner xpath
        /// </summary>
        /// <param name="xpath"></param>
        /// <returns></returns>
        private string GetInnerXpath(string xpath)
        {
            // Returns the whole string when there is no dot, because LastIndexOf then returns -1.
            return xpath.Substring(xpath.LastIndexOf('.') + 1);
        }
    }
}
