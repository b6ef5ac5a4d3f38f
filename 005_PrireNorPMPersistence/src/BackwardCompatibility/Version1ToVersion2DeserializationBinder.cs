/*
 * Remaps type names read from streams serialized by older builds so that the data can be
 * deserialized against the current assembly. BindToType first checks whether the type name is a
 * generic List of the old CustomPropertyValue under any of the listed versions. Failing that, it
 * checks whether the assembly is the old CustomProperties assembly under one of those versions and
 * the type is one of two known value types. Matches are rewritten to the BusinessEntities assembly
 * at one fixed version and to backward-compatibility type names; every other name passes through
 * unchanged to Type.GetType.
 */
using System;
using System.Runtime.Serialization;


namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    /// <summary>
    /// SerializationBinder to deserialize objects serialized with version 1.x of Prirenor PM
    /// </summary>
    internal sealed class Version1ToVersion2DeserializationBinder : SerializationBinder
    {
        #region Methods

        /// <summary>
        /// The formatter calls this for each type named in the stream. All matching is exact,
        /// case-sensitive string equality, so an assembly name written with a different culture,
        /// token or spacing is not remapped.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type typeToDeserialize = null;

            ///Add Previous versions which included serialized objects
            string biz_06003 = "0.6.0.3";
            string biz_0650 = "0.6.5.0";
            string biz_066 = "0.6.6.0";
            string biz_0661 = "0.6.6.1";
            string biz_0662 = "0.6.6.2";
            string biz_130 = "1.3.0.0";
            string biz_140 = "1.4.0.0";
            string biz_141 = "1.4.1.0";
            string biz_142 = "1.4.2.0";
            string biz_150 = "1.5.0.1";
            string biz_1512 = "1.5.1.2";
            string biz_1515 = "1.5.1.5";
            string biz_1421 = "1.4.2.1";
            string biz_1424 = "1.4.2.4";
            string biz_1426 = "1.4.2.6";
            string biz_150x = "1.5.0.0";
            string biz_151 = "1.5.1.0";
            string biz_1511 = "1.5.1.1";
            string biz_2 = "2.0.0.0";

            ///The assembly name and the current version number format
            string assemblyCustomProperties = "PrireNor.PM.CustomProperties, Version={0}, Culture=neutral, PublicKeyToken=null";
            string typeCustomPropertyValue = "PrireNor.PM.CustomProperties.CustomPropertyValue";
            string typeAttachmentPropertyValue = "PrireNor.PM.CustomProperties.AttachmentPropertyValue";
            // {0} receives each old version. This full name is compared against typeName rather
            // than assemblyName, because for this generic List the old assembly appears inside the
            // type name.
            string typeList = "System.Collections.Generic.List`1[[PrireNor.PM.CustomProperties.CustomPropertyValue, PrireNor.PM.CustomProperties, Version={0}, Culture=neutral, PublicKeyToken=null]]";

            // The single target version stamped into both the rewritten assembly name and the
            // rewritten List element name.
            string assemblyVersion = "2.5.1.1";

            ///The new assembly name, namespace and class name
            string assemblyToReturn =
                string.Format("PrireNor.PM.BusinessEntities, Version={0}, Culture=neutral, PublicKeyToken=null", assemblyVersion);
            string typeCustomPropertyValueToReturn =
                "PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties.CustomPropertyValue";
            string typeAttachmentPropertyValueToReturn =
                "PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties.AttachmentPropertyValue";
            string typeListToReturn =
                string.Format("System.Collections.Generic.List`1[[{1}, PrireNor.PM.BusinessEntities, Version={0}, Culture=neutral, PublicKeyToken=null]]",
                    assemblyVersion, typeCustomPropertyValueToReturn);

            //When the assembly is "CustomProperties" - Backward compatibility 1.x
            if (typeName == string.Format(typeList, biz_06003)
                || typeName == string.Format(typeList, biz_0650)
                || typeName == string.Format(typeList, biz_066)
                || typeName == string.Format(typeList, biz_0661)
                || typeName == string.Format(typeList, biz_0662)
                || typeName == string.Format(typeList, biz_130)
                || typeName == string.Format(typeList, biz_140)
                || typeName == string.Format(typeList, biz_141)
                || typeName == string.Format(typeList, biz_142)
                || typeName == string.Format(typeList, biz_150)
                || typeName == string.Format(typeList, biz_1512)
                || typeName == string.Format(typeList, biz_1515)
                || typeName == string.Format(typeList, biz_1421)
                || typeName == string.Format(typeList, biz_1424)
                || typeName == string.Format(typeList, biz_1426)
                || typeName == string.Format(typeList, biz_150x)
                || typeName == string.Format(typeList, biz_151)
                || typeName == string.Format(typeList, biz_1511)
                || typeName == string.Format(typeList, biz_2))
                typeName = typeListToReturn;
            else if (assemblyName == string.Format(assemblyCustomProperties, biz_06003)
                || assemblyName == string.Format(assemblyCustomProperties, biz_0650)
                || assemblyName == string.Format(assemblyCustomProperties, biz_066)
                || assemblyName == string.Format(assemblyCustomProperties, biz_0661)
                || assemblyName == string.Format(assemblyCustomProperties, biz_0662)
                || assemblyName == string.Format(assemblyCustomProperties, biz_130)
                || assemblyName == string.Format(assemblyCustomProperties, biz_140)
                || assemblyName == string.Format(assemblyCustomProperties, biz_141)
                || assemblyName == string.Format(assemblyCustomProperties, biz_142)
                || assemblyName == string.Format(assemblyCustomProperties, biz_150)
                || assemblyName == string.Format(assemblyCustomProperties, biz_1512)
                || assemblyName == string.Format(assemblyCustomProperties, biz_1515)
                || assemblyName == string.Format(assemblyCustomProperties, biz_1421)
                || assemblyName == string.Format(assemblyCustomProperties, biz_1424)
                || assemblyName == string.Format(assemblyCustomProperties, biz_1426)
                || assemblyName == string.Format(assemblyCustomProperties, biz_150x)
                || assemblyName == string.Format(assemblyCustomProperties, biz_151)
                || assemblyName == string.Format(assemblyCustomProperties, biz_1511)
                || assemblyName == string.Format(assemblyCustomProperties, biz_2))
            {
                // An old CustomProperties assembly paired with any other type name is left
                // unchanged and is looked up under the old assembly name below.
                if (typeName == typeCustomPropertyValue)
                { //if the object serialized is a CustomProperty
                    assemblyName = assemblyToReturn;
                    typeName = typeCustomPropertyValueToReturn;
                }
                else if (typeName == typeAttachmentPropertyValue)
                { //if the object serialized is an attachment
                    assemblyName = assemblyToReturn;
                    typeName = typeAttachmentPropertyValueToReturn;
                }
            }
            //Get the type from Name
            string currentTypeDeserialize = string.Format("{0}, {1}", typeName, assemblyName);
            // Builds an assembly-qualified "type, assembly" name. In the List branch only typeName
            // was replaced, so assemblyName is still the one the stream gave for the List itself.
            // This overload of Type.GetType returns null instead of throwing when the type cannot
            // be found.
            typeToDeserialize = Type.GetType(currentTypeDeserialize);

            // Null when the composed name does not resolve.
            return typeToDeserialize;
        }

        #endregion Methods
    }
}
