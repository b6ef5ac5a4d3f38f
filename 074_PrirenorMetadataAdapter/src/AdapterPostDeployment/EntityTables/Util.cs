/*
 * Provides shared predicates and string helpers for the entity table scripts: it classifies
 * entities by source and entity type, checks attributes and escapes default values for SQL passed
 * through one or two levels of quoted literals. All members are static and hold no state; they
 * read only the entity and attribute objects passed in.
 */
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Common;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Prirenor.DA.Defs;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables
{
    internal static class Util
    {
        /// <summary>
        /// True for the read-model table of a virtual or replicated entity, meaning any table name
        /// other than entity.Source. The comparison is ordinal and case-sensitive.
        /// </summary>
        internal static bool IsEntityEk(Entity entity, string tablename)
        {
            return IsVirtualOrReplicated(entity) && !entity.Source.Equals(tablename);
        }

        internal static bool IsBussinesKeyAttrib(Entity entity, Attrib attrib)
        {
            // A null BussinessKey list counts as having no business key.
            return entity.BussinessKey != null && entity.BussinessKey.Contains(attrib.Id);
        }

        internal static bool IsVirtualOrReplicated(Entity entity)
        {
            return entity.SourceType == EntitySourceType.Replicated || entity.SourceType == EntitySourceType.Virtual;
        }

        internal static bool IsVirtual(Entity entity)
        {
            return entity.SourceType == EntitySourceType.Virtual;
        }

        internal static bool IsParametricOrEnum(Entity entity)
        {
            return entity.EntityType == EntityType.Parametric || entity.EntityType == EntityType.Enum;
        }

        internal static bool IsParametric(Entity entity)
        {
            return entity.EntityType == EntityType.Parametric;
        }

        internal static bool IsMaster(Entity entity)
        {
            return entity.EntityType == EntityType.Master;
        }

        internal static bool IsStakeholder(Entity entity)
        {
            return entity.EntityType == EntityType.Stackholder;
        }

        internal static bool IsSystem(Entity entity)
        {
            return entity.EntityType == EntityType.System;
        }

        /// <summary>
        /// Only text and encrypted text attributes get the widening ALTER in ColumnScript.
        /// </summary>
        public static bool ApplyColumnUpdate(Attrib attrib)
        {
            return attrib.AttribType == AttribType.Text || attrib.AttribType == AttribType.EncryptedText;
        }

        internal static string FixDefaultValueToWorksInOneLevelDynamicSql(string value)
        {
            // Commas become dots for float-looking values, then anything IsNumber rejects is
            // quoted. IsNumber allows a comma but not a dot, so 12,5 becomes 12.5 and is then
            // quoted as ''12.5''. Embedded quotes are quadrupled, so O'Neil gives ''O''''Neil''.
            if (IsFloatNumber(value))
            {
                value = value.Replace(",", ".");
            }

            if (!IsNumber(value))
            {
                if (value.Contains("'"))
                {
                    value = value.Replace("'", "''''");
                }

                value = "''" + value + "''";
            }

            return value;
        }

        internal static string FixDefaultValueToWorksInDynamicSql(string value)
        {
            // Works like the one-level version with every quote doubled again: abc gives
            // ''''abc'''' and each embedded quote becomes eight.
            if (IsFloatNumber(value))
            {
                value = value.Replace(",", ".");
            }

            if (!IsNumber(value))
            {
                if (value.Contains("'"))
                {
                    value = value.Replace("'", "''''''''");
                }

                value = "''''" + value + "''''";
            }

            return value;
        }

        internal static bool IsApplicationEntity(Entity entity)
        {
            return entity.EntityType == EntityType.Application;
        }

        internal static bool ApplyBigIntDataType(Entity entity)
        {
            return entity.EntityType == EntityType.Master ||
                IsParametricOrEnum(entity) ||
                IsApplicationEntity(entity);
        }

        internal static AttributeDataType FindAttributeDataType(Attrib attributeCatalog, IAdapterAttributeDataTypeResolver attributeDataTypeResolver, EProviderType providerType)
        {
            // Delegates to the resolver with the attribute type, its Encrypted flag and the
            // provider.
            return attributeDataTypeResolver.ResolveAttributeDataTypeFrom(attributeCatalog.AttribType, attributeCatalog.Encrypted, providerType);
        }

        internal static bool IsNumber(string value)
        {
            // Matches digits with an optional comma and more digits, such as 42 or 3,5. The empty
            // string and a lone comma also match.
            return Regex.IsMatch(value, @"^[0-9]*(?:\,[0-9]*)?$");
        }

        internal static bool IsFloatNumber(string value)
        {
            // Needs exactly one comma or dot, with optional digits on either side, such as 3.5, 7.
            // or ,5. Plain 42 does not match.
            return Regex.IsMatch(value, @"^[0-9]*[,.]([0-9]*)?$");
        }

        internal static string FixValueType(Attrib attrib, string value)
        {
            // Only Boolean attributes are rewritten, and only the exact strings False and True,
            // which become 0 and 1. Anything else passes through unchanged.
            switch (attrib.AttribType)
            {
                case AttribType.Boolean:
                    switch (value)
                    {
                        case "False":
                            return "0";
                        case "True":
                            return "1";
                    }
                    break;
            }
            return value;
        }

        internal static string GetNamesBusinessKeys(Entity entity, List<Attrib> attribs)
        {
            List<string> attribMappings = new List<string>();

            if (entity.BussinessKey != null)
            {
                // Names follow the order of the BussinessKey ids, and ids with no matching
                // attribute are skipped. No keys gives an empty string, while two matches give,
                // for example, Code, Name.
                foreach (Guid? id in entity.BussinessKey)
                {
                    var attribMapping = attribs.Find(a => a.Id == id);
                    if (attribMapping != null)
                    {
                        attribMappings.Add(attribMapping.Source);
                    }
                }
            }

            return string.Join(", ", attribMappings);
        }
    }
}
