using System;
using System.Collections.Generic;
using Prirenor.DA.Defs;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Entities.UserProperties;

namespace PrireNor.Organization.SCIM.Util
{
    /// <summary>
    /// Converts between dates in XSD and Unix form and maps data types between Prirenor, user sync
    /// and SCIM.
    /// </summary>
    public interface ISCIMUtil
    {
        /// <summary>
        /// Formats a DateTime as an XSD datetime string.
        /// </summary>
        string ConvertToXSDDatetime(DateTime dt);
        /// <summary>
        /// Normalises a date string into XSD datetime form.
        /// </summary>
        string ConvertToXSDDatetime(string dateTime);
        /// <summary>
        /// The inverse of ConvertToXSDDatetime.
        /// </summary>
        DateTime StringXSDToDateTime(string xsdTime);
        /// <summary>
        /// Converts an XSD datetime string to a Unix timestamp.
        /// </summary>
        long StringXSDToUnixTimeStamp(string xsdTime);
        /// <summary>
        /// Returns the simple user properties in the catalog.
        /// </summary>
        IEnumerable<UserProperty> GetSimpleUserPropertiesFromCatalog();
        /// <summary>
        /// Takes a double, so it can accept fractional seconds.
        /// </summary>
        DateTime UnixTimeStampToDateTime(double timestamp);

        /// <summary>
        /// The overload for AttribType.
        /// </summary>
        string ParsePrirenorDataTypeToUserSyncDefinition(AttribType attribType);
        /// <summary>
        /// The overload for EDataType.
        /// </summary>
        string ParsePrirenorDataTypeToUserSyncDefinition(EDataType attribType);
        /// <summary>
        /// The inverse of ParsePrirenorDataTypeToUserSyncDefinition, returning an EDataType.
        /// </summary>
        EDataType ParseUserSyncDefinitionToPrirenorDataType(string attribType);
        /// <summary>
        /// The overload for AttribType.
        /// </summary>
        string ParsePrirenorDataTypeToSCIMDataType(AttribType attribType);
        /// <summary>
        /// The overload for EDataType.
        /// </summary>
        string ParsePrirenorDataTypeToSCIMDataType(EDataType attribType);
    }
}
