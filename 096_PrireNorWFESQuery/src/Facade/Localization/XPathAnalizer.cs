/*
 * Works out, for a dot-separated XPath, which entity and final item it points to, what kind of
 * item that is, and whether its value is localizable. GetXPathMetadata first calls
 * MoveToLastItemXPath, which resets the shared IEntityResolver and walks it through every segment
 * but the last. It then asks the resolver for the type of the last segment and builds an XPathInfo
 * for that case. Every later resolver call depends on that walk having left the resolver on the
 * right entity, so the calls must run in this order on one resolver.
 */
using System;

using PrireNor.Defs.QueryEngine;
using PrireNor.WFES.Query.Engine;

using Prirenor.Interfaces.Entities;

namespace PrireNor.WFES.Query.Facade.Localization
{
    internal class XPathAnalizer
    {
        #region Public Methods

        /// <summary>
        /// Returns whatever QueryEngineInternalXPathManager.TryGetParam reports for the path,
        /// discarding the parameter it finds.
        /// </summary>
        public static bool IsInternalXPath(string outputXPath)
        {
            return QueryEngineInternalXPathManager.TryGetParam(outputXPath, out _);
        }

        public static XPathInfo GetXPathMetadata(IEntityResolver resolver, string xPath)
        {
            // Besides splitting the path, this call moves the resolver onto the entity that owns
            // the last segment, so the type and metadata lookups below read that entity.
            XPathInfo xPathPair = MoveToLastItemXPath(resolver, xPath);
            string xPathBase = xPathPair.XPathBase;
            string xPathItem = xPathPair.XPathItem;
            // Any type not handled below, such as an NxM fact relation, falls to the default case
            // and throws.
            EItemType xPathItemType = resolver.GetItemType(xPathItem);
            switch (xPathItemType)
            {
                case EItemType.Relation:
                case EItemType.Fact1xN:
                    // Steps the resolver into the related entity, so the metadata read next
                    // belongs to the target of the relation and not to its owner.
                    resolver.MoveToEntity(xPathItem);
                    EntityMetadata entityMetadata = resolver.GetEntityMetadata();
                    // Only Action entities are described by their display attribute, taking its
                    // IdAttribute and localizability; any other related entity is described by its
                    // non-localizable "Id".
                    if (entityMetadata.Type == EntityType.Action)
                    {
                        var attribMetadata = resolver.GetAttributeMetadata(entityMetadata.DisplayAttribute);
                        return BuildXPathInfo(entityMetadata, attribMetadata, xPathItemType, xPathBase, xPathItem);
                    }

                    return new XPathInfo() { Entity = entityMetadata, XPathType = xPathItemType, XPathBase = xPathBase, XPathItem = "Id", IsLocalizable = false };

                case EItemType.PrimaryKey:
                    var entity = resolver.GetEntityMetadata();
                    return new XPathInfo() { Entity = entity, XPathType = xPathItemType, XPathBase = xPathBase, XPathItem = "Id", IsLocalizable = false };

                case EItemType.Guid:
                    var info = resolver.GetEntityMetadata();
                    return new XPathInfo() { Entity = info, XPathType = xPathItemType, XPathBase = xPathBase, XPathItem = xPathItem, IsLocalizable = false };

                // A plain attribute keeps its own name, and BuildXPathInfo copies its IdAttribute
                // and localizability from the attribute's metadata.
                case EItemType.Attribute:
                    var e = resolver.GetEntityMetadata();
                    var attrib = resolver.GetAttributeMetadata(xPathItem);
                    return BuildXPathInfo(e, attrib, xPathItemType, xPathBase, xPathItem);

                case EItemType.FinalEnt:
                    var finalEntEntity = resolver.GetEntityMetadata();
                    return new XPathInfo() { Entity = finalEntEntity, XPathType = xPathItemType, XPathBase = xPathBase, XPathItem = "finalEnt", IsLocalizable = false };
                case EItemType.SHDisabled:
                    var shEntity = resolver.GetEntityMetadata();
                    return new XPathInfo() { Entity = shEntity, XPathType = xPathItemType, XPathBase = xPathBase, XPathItem = "disabled", IsLocalizable = false };
                // The created and modified time items are the only fixed-name cases marked
                // localizable.
                case EItemType.CreatedTime:
                    var cEntity = resolver.GetEntityMetadata();
                    return new XPathInfo() { Entity = cEntity, XPathType = xPathItemType, XPathBase = xPathBase, XPathItem = "baCreatedTime", IsLocalizable = true };
                case EItemType.ModifiedTime:
                    var mEntity = resolver.GetEntityMetadata();
                    return new XPathInfo() { Entity = mEntity, XPathType = xPathItemType, XPathBase = xPathBase, XPathItem = "baModifiedTime", IsLocalizable = true };
                default:
                    throw new Exception("[QueryEngine] This kind of XPath is not supported (It is either a NxM Fact Relation or an invalid Attribute): " + xPath);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Example: "a.b.c" moves the resolver to "a" and then "b" and returns base "a.b" and item
        /// "c". A single segment "c" moves nowhere and gives an empty base. Empty entries are
        /// dropped, so "a..b" acts like "a.b". An empty path leaves no elements, and reading
        /// elements[0] throws IndexOutOfRangeException.
        /// </summary>
        private static XPathInfo MoveToLastItemXPath(IEntityResolver resolver, string xpath)
        {
            resolver.Reset();
            string[] elements = xpath.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            int index = 0;
            while (index < elements.Length - 1)
            {
                string element = elements[index];
                resolver.MoveToEntity(element);
                index++;
            }
            string item = elements[index];

            return new XPathInfo()
            {
                XPathBase = string.Join(".", elements, 0, elements.Length - 1),
                XPathItem = item
            };
        }

        /// <summary>
        /// Builds the xPath information based on the metadata
        /// </summary>
        /// <param name="entity">the entity Metadata</param>
        /// <param name="attribute">the attribute Metadata</param>
        /// <param name="type">the type of the attribute</param>
        /// <param name="xpathBase">the XPath base</param>
        /// <param name="xpathItem">the XPath item</param>
        /// <returns>The XPathInfo object with all the required elements</returns>
        private static XPathInfo BuildXPathInfo(EntityMetadata entity, AttributeMetadata attribute, EItemType type, string xpathBase, string xpathItem)
        {
            // IdAttribute is set only on this path; every other XPathInfo built in this class
            // leaves it at the default 0.
            return new XPathInfo()
            {
                Entity = entity,
                XPathType = type,
                XPathBase = xpathBase,
                XPathItem = xpathItem,
                IdAttribute = attribute.IdAttribute,
                IsLocalizable = attribute.AttributeType.IsLocalizable
            };
        }
        #endregion

        /// <summary>
        /// Returned by value, so a caller changing a field changes only its own copy.
        /// </summary>
        internal struct XPathInfo
        {
            public EntityMetadata Entity;
            public EItemType XPathType;
            public string XPathBase;
            public string XPathItem;
            public bool IsLocalizable;
            public int IdAttribute;
        }
    }
}
