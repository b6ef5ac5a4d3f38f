/*
 * Turns a JSON string shaped like XML-serialized data into an instance of a requested .NET type,
 * using reflection. GetObjectInstance takes the root value by name and sends it to one builder:
 * wrapped arrays go to HandleTypeChildOnJSONArray, generic lists to HandleListType, objects to
 * SetProperties, bare arrays to SetPropertyToArray, and anything else to scalar conversion.
 * SetProperties and SetPropertyToArray call each other recursively for nested objects and arrays.
 * They create instances through IInstantiator and write members through IPropertySetter. The flag
 * _primitiveArraysContainsElementType is set first in each GetObjectInstance call and read later
 * inside SetPropertyToArray.
 */
using System;
using System.Collections.Generic;

using Prirenor.UtilCommon.JSON;
using PrireNor.Interop.ExceptionManagement;
using System.Collections;
using System.Reflection;
using Prirenor.UtilCommon;
using System.Xml.Serialization;
using System.IO;
using Prirenor.Injection.Attributes;
using System.Linq;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace PrireNor.Interop.BusinessLogic
{
    /// <summary>
    /// Public entry point for building objects from JSON; the class below is marked as its default
    /// implementation with a transient lifetime.
    /// </summary>
    public interface IObjectBuilder
    {
        /// <summary>
        /// rootName selects the JSON member that holds the value. typeSerializableItemName is the
        /// fallback element name, tried when a wrapped array holds neither the element's type name
        /// nor its alias.
        /// </summary>
        object GetObjectInstance(string stringjson, string rootName, Type rootType, bool primitiveArraysContainsElementType, string typeSerializableItemName);
        /// <summary>
        /// Sets to true the bool companion property named propertyName plus "Specified" on
        /// objectToAssign, when netTargetObject declares one.
        /// </summary>
        void setSpecifiedProperty(Type netTargetObject, string propertyName, object objectToAssign);
    }
}

namespace PrireNor.Interop.BusinessLogic
{
    /// <summary>
    /// This class is responsible to get and instance of a specific Type from a JSON object
    /// </summary>
    [DefaultInterfaceImplementationAttribute(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    [Serializable]
    internal class ObjectBuilder : IObjectBuilder
    {
        /// <summary>
        /// Creates instances and arrays. The shown Instantiator returns null for string types and
        /// otherwise uses Activator.CreateInstance. If a by-ref type has no parameterless
        /// constructor, it first switches to the type whose full name lacks the trailing &amp;.
        /// </summary>
        private readonly IInstantiator instantiator;
        /// <summary>
        /// Every member assignment goes through this setter, which writes a public property or,
        /// failing that, a public field.
        /// </summary>
        private readonly IPropertySetter propertySetter;
        /// <summary>
        /// Set at the start of each GetObjectInstance call and read only in SetPropertyToArray, so
        /// the nested calls made during one build all see the same value.
        /// </summary>
        private bool _primitiveArraysContainsElementType;
        /// <summary>
        /// Alternate element names for wrapped arrays, used by HandleTypeChildOnJSONArray when the
        /// wrapper lacks the CLR type name. For example, an int[] wrapper may hold "int" instead of
        /// "Int32", and bool elements are looked up as "boolean".
        /// </summary>
        private readonly Dictionary<Type, string> Aliases = new Dictionary<Type, string>
        {
            { typeof(byte),     "byte"    },
            { typeof(sbyte),    "sbyte"   },
            { typeof(short),    "short"   },
            { typeof(ushort),   "ushort"  },
            { typeof(int),      "int"     },
            { typeof(uint),     "uint"    },
            { typeof(long),     "long"    },
            { typeof(ulong),    "ulong"   },
            { typeof(float),    "float"   },
            { typeof(double),   "double"  },
            { typeof(decimal),  "decimal" },
            { typeof(object),   "object"  },
            { typeof(bool),     "boolean"  },
            { typeof(char),     "char"    },
            { typeof(string),   "string"  },
            { typeof(void),     "void"    },
            { typeof(Guid),     "guid"    },
            { typeof(DateTime), "dateTime" }
        };

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="instantiator">IInstantiator instance</param>
        /// <param name="propertySetter">IPropertySetter instance</param>
        public ObjectBuilder(IInstantiator instantiator, IPropertySetter propertySetter)
        {
            this.instantiator = instantiator;
            this.propertySetter = propertySetter;
        }

        /// <summary>
        /// Return an instance of rootType with values from the stringjson object
        /// </summary>
        /// <param name="stringjson"></param>
        /// <param name="rootName"></param>
        /// <param name="rootType"></param>
        /// <param name="primitiveArraysContainsElementType">Indicates whether the array contains elements with its name </param>
        /// <returns></returns>
        public object GetObjectInstance(string stringjson, string rootName, Type rootType, bool primitiveArraysContainsElementType, string typeSerializableItemName)
        {
            // Set per call, so the element-wrapped primitive branch in SetPropertyToArray
            // follows the argument of this call.
            _primitiveArraysContainsElementType = primitiveArraysContainsElementType;

            // Fails fast with NullWSParameterTypeException when rootType is null, before any
            // branch reads its members.
            ValidateInput(rootType);

            // Check null results
            if (stringjson == "{}")
            {
                // Only the exact text "{}" takes this path. An array type yields a zero-length
                // array; any other type yields the instantiator's result, which is null for
                // string.
                if (rootType.IsArray)
                    return instantiator.GetArrayInstance(rootType.GetElementType(), 0);
                else
                    return instantiator.GetSimpleObjectInstance(rootType);
            }

            // Read all json objects

            // Validate Set of object or httpresponse
            var simpleJSONObject = new JSONObject(stringjson);
            var type = rootType;
            var typeName = rootName;


            // Get json object with values
            var valueObject = simpleJSONObject.get(typeName);

            // Validate if exists a Children JSON in array 
            // If exists in array build object and return it 
            var ResultJSONArrayVar = HandleTypeChildOnJSONArray(simpleJSONObject, null, typeName, type, typeSerializableItemName);
            // A non-null result means the root member was an XML-style wrapper object holding an
            // element array, already converted to rootType's array. Null falls through to the
            // other shapes.
            if (ResultJSONArrayVar != null)
                return ResultJSONArrayVar;

            var valueJSONObject = valueObject as JSONObject;

            // Validate if json object has the same type than the  
            if (valueJSONObject != null && InherintsFromGenericList(type))
            {
                // Generic list types are filled through their indexer's element type and their Add
                // method rather than by assigning properties.
                return HandleListType(valueJSONObject, type);
            }

            if (valueJSONObject != null)
            {
                // Drops every "@xmlns" member at every depth before matching properties, so
                // namespace declarations are never treated as member names.
                removeXsltInfo(valueJSONObject);

                // Get an instance of the object or array 
                var instance = instantiator.GetSimpleObjectInstance(type);

                //Object ObjectisSet
                SetProperties(valueJSONObject, instance);

                return instance;
            }

            var valueJSONArrayObject = valueObject as JSONArray;

            //Object is SetArray
            if (valueJSONArrayObject != null)
            {
                // A bare JSON array maps straight to an array of rootType's element type. Passing
                // no target object means the array is only returned, not assigned anywhere.
                return SetPropertyToArray(null, null, valueJSONArrayObject, null, type);
            }

            //No set object
            if (rootType.BaseType == typeof(System.Enum))
            {
                // Enum names are matched ignoring case, so "red" and "RED" parse to the same
                // member.
                valueObject = setEnumValue(valueObject.ToString(), rootType, false);
            }
            else
            {
                // Process nullable type
                Type isNullableType = Nullable.GetUnderlyingType(rootType);

                // For Nullable<T>, a non-empty value converts to T. An empty value yields the
                // instantiator's default T, such as a boxed 0 for int?, rather than null.
                if (isNullableType != null)
                {
                    if (isNullableType.BaseType == typeof(System.Enum))
                    {
                        // setEnumValue removes the Nullable wrapper itself when its last argument
                        // is true, so the nullable type is passed unchanged.
                        valueObject = setEnumValue(valueObject.ToString(), rootType, true);
                    }
                    else if (!string.IsNullOrEmpty(valueObject.ToString()))
                        valueObject = Convert.ChangeType(valueObject, isNullableType);
                    else
                        valueObject = instantiator.GetSimpleObjectInstance(isNullableType);
                }
                else if (!string.IsNullOrEmpty(valueObject.ToString()))
                {
                    // Binary values arrive as Base64 text. byte[] receives the decoded bytes, and
                    // Stream receives a MemoryStream over them.
                    if (rootType.Equals(typeof(byte[])))
                    {
                        valueObject = Convert.FromBase64String(valueObject.ToString());
                    }
                    else if (rootType.Equals(typeof(Stream)))
                    {
                        valueObject = new MemoryStream(Convert.FromBase64String(valueObject.ToString()));
                    }
                    else
                    {
                        // FormatValue first turns bool text such as "0" or "True", and Guid text,
                        // into typed values. Other text goes to Convert.ChangeType with the
                        // current culture.
                        valueObject = Convert.ChangeType(FormatValue(valueObject.ToString(), rootType), rootType);
                    }
                }
                else
                {
                    // An empty scalar becomes an empty array for array types and a default
                    // instance otherwise, which is null for string.
                    valueObject = rootType.IsArray ? instantiator.GetArrayInstance(rootType.GetElementType(), 0) : instantiator.GetSimpleObjectInstance(rootType);
                }
            }
            return valueObject;
        }

        private void removeXsltInfo(JSONObject simpleJSONObject)
        {
            foreach (string key in simpleJSONObject.keys())
            {
                JSONObject objectByKey = simpleJSONObject.get(key) as JSONObject;
                if (objectByKey != null)
                    removeXsltInfo(objectByKey);
            }
            simpleJSONObject.remove("@xmlns");
        }

        /// <summary>
        /// Finds the list's element type from its first public property with index parameters (the
        /// indexer, whose type is the element type), then fills a new list instance from the JSON
        /// arrays in the object.
        /// </summary>
        private object HandleListType(JSONObject simpleJSONObject, Type type)
        {
            PropertyInfo arrayProperty = null;
            foreach (PropertyInfo property in type.GetProperties())
            {
                if (property.DeclaringType != null && property.GetIndexParameters().Any())
                {
                    arrayProperty = property;
                    break;
                }
            }

            var instance = instantiator.GetSimpleObjectInstance(type);

            // Without an indexer, the list is returned empty.
            if (arrayProperty != null)
                SetListProperty(simpleJSONObject, instance, arrayProperty);

            return instance;
        }

        /// <summary>
        /// Validate if specified type inherints from list type
        /// </summary>
        /// <param name="type">Type to validate</param>
        /// <returns>Return true if an specified type inherints from list type</returns>
        private bool InherintsFromGenericList(Type type)
        {
            // Arrays are excluded even though they implement IList<T>, so they stay on the array
            // paths. The loop stops at the first generic interface whose definition is IList<> or
            // List<>.
            bool Result = false;
            if (!type.IsArray)
            {
                Type[] listOfTypes = type.GetInterfaces();
                foreach (Type item in listOfTypes)
                {
                    var result = item.IsGenericType && (item.GetGenericTypeDefinition() == typeof(IList<>) || item.GetGenericTypeDefinition() == typeof(List<>));
                    Result = result;
                    if (result)
                        break;
                }
            }
            return Result;
        }

        /// <summary>
        /// Adds one item per element of every array-valued member and ignores members that are not
        /// arrays. For example, {"Item":[1,2]} on a List&lt;int&gt; calls Add(1) and then Add(2).
        /// </summary>
        private void SetListProperty(JSONObject currentJsonObject, object netTargetObject, PropertyInfo arrayProperty)
        {
            foreach (string key in currentJsonObject.keys())
            {
                // Braces are stripped from keys, so a key such as "{Value}" is looked up as
                // "Value".
                string _propertyName = key.Replace("{", "").Replace("}", "");
                JSONArray childJSONArrayObject = currentJsonObject.get(_propertyName) as JSONArray;
                if (childJSONArrayObject != null)
                {
                    for (int i = 0; i < childJSONArrayObject.Length; i++)
                    {
                        object childValue;
                        object childJSONElementValue = childJSONArrayObject.get(i);

                        if (IsPrimitiveType(arrayProperty.PropertyType))
                        {
                            // Simple element types convert directly. For bool, FormatValue first
                            // maps "0" and "1" to false and true.
                            childValue = Convert.ChangeType(FormatValue(childJSONElementValue, arrayProperty.PropertyType), arrayProperty.PropertyType);
                        }
                        else
                        {
                            // A complex element gets a fresh instance filled from the element
                            // object.
                            childValue = instantiator.GetSimpleObjectInstance(arrayProperty.PropertyType);
                            SetProperties(childJSONElementValue as JSONObject, childValue);
                        }
                        // The list's Add method is found and invoked by reflection, because the
                        // element type is known only at run time.
                        netTargetObject.GetType().GetMethod("Add").Invoke(netTargetObject, new object[] { childValue });
                    }
                }
            }
        }

        /// <summary>
        /// Assing all values to  Type propierties
        /// </summary>
        /// <param name="currentJsonObject">The JsonObject</param>
        /// <param name="netTargetObject">The C# instance where assing values from a Json</param>
        /// <returns>The Object C# with the values</returns>
        private void SetProperties(JSONObject currentJsonObject, object netTargetObject)
        {
            // Assigns each JSON key to the matching public member of netTargetObject, recursing
            // for nested objects and arrays. A matched property that cannot be written raises
            // NotSupportedException.
            JSONObject parentJsonObject = currentJsonObject;
            foreach (string key in currentJsonObject.keys())
            {
                
                // Namespace declarations carry no member value and are skipped.
                if (key == "@xmlns")
                    continue;
                // Every key starts again from the object passed in, because the branch for unknown
                // keys moves currentJsonObject one level down.
                currentJsonObject = parentJsonObject;

                // Choice groups: the value holds elements named by XmlElement attributes. Each
                // property whose attribute ElementName is present receives an instance of that
                // attribute's Type, built from the element.
                if (key.Equals("=Choice=") || key.Equals("AdvancedChoice") )
                {
                    var result = currentJsonObject.get(key);
                    PropertyInfo[] Properties = netTargetObject.GetType().GetProperties();

                    string currentkey = string.Empty;

                    foreach (PropertyInfo property in Properties)
                    {
                        // Only attributes declared directly on the property are read, not
                        // inherited ones.
                        XmlElementAttribute[] xmlElementAttributes = (XmlElementAttribute[])property.GetCustomAttributes(typeof(XmlElementAttribute), false);

                        JSONObject childJsonObject = result as JSONObject;
                        foreach (XmlElementAttribute childXmlelementAttribute in xmlElementAttributes)
                        {
                            if (childJsonObject != null && childJsonObject.has(childXmlelementAttribute.ElementName))
                            {
                                object underlyingPropertyObject;

                                // Array properties get a one-element array of the attribute's
                                // Type; other properties get a single instance.
                                if (!property.PropertyType.IsArray)
                                    underlyingPropertyObject = instantiator.GetSimpleObjectInstance(childXmlelementAttribute.Type);
                                else
                                    underlyingPropertyObject = instantiator.GetArrayInstance(childXmlelementAttribute.Type, 1);

                                // result and childJsonObject now point at the matched element, and
                                // currentkey records its name for the choice enum set below.
                                result = childJsonObject.get(childXmlelementAttribute.ElementName);
                                currentkey = childXmlelementAttribute.ElementName;
                                childJsonObject = result as JSONObject;
                                if (childJsonObject != null)
                                {
                                    // A nested object fills the new instance. A scalar replaces
                                    // the instance outright, or becomes the only array item for
                                    // array properties.
                                    SetProperties(childJsonObject, underlyingPropertyObject);
                                }
                                else if (!property.PropertyType.IsArray)
                                {
                                    underlyingPropertyObject = result;
                                }
                                else
                                {
                                    ((Array)underlyingPropertyObject).SetValue(result, 0);
                                }
                                propertySetter.SetProperty(netTargetObject.GetType(), property.Name, netTargetObject, underlyingPropertyObject);
                            }
                        }

                        // Properties whose type name starts with ItemChoiceType or ItemsChoiceType
                        // hold the enum naming which element was chosen. It is set from
                        // currentkey, as a single value or as a one-element array. If no element
                        // matched, currentkey is empty and setEnumValue yields 0.
                        if (property.PropertyType.Name.StartsWith("ItemChoiceType") || property.PropertyType.Name.StartsWith("ItemsChoiceType"))
                        {
                            object resultEnum;
                            if (property.PropertyType.IsEnum)
                            {
                                resultEnum = setEnumValue(currentkey, property.PropertyType, false);
                            }
                            else
                            {
                                Type enumType = property.PropertyType.GetElementType();
                                object enumAux = setEnumValue(currentkey, enumType, false);
                                resultEnum = instantiator.GetArrayInstance(enumType, 1);
                                ((Array)resultEnum).SetValue(enumAux, 0);
                            }
                            propertySetter.SetProperty(netTargetObject.GetType(), property.Name, netTargetObject, resultEnum);
                        }

                    }
                }
                else
                {
                    // Braces are stripped, so "{Value}" looks up a property named Value.
                    string _propertyName = key.Replace("{", "").Replace("}", "");
                    PropertyInfo parentProperty = netTargetObject.GetType().GetProperty(_propertyName, BindingFlags.Public | BindingFlags.Instance);
                    // Response classes are sealed when generated so we should scan the current json entity one level
                    if (parentProperty == null)
                    {
                        // Unknown keys with scalar or array values are skipped. An unknown key
                        // holding an object is read as a wrapper, and only its first inner key is
                        // used as the property name.
                        if (!(currentJsonObject.get(_propertyName) is JSONObject))
                            continue;
                        currentJsonObject = currentJsonObject.get(_propertyName) as JSONObject;
                        foreach (string childKeyPropertyName in currentJsonObject.keys())
                        {
                            _propertyName = childKeyPropertyName.Replace("{", "").Replace("}", "");
                            parentProperty = netTargetObject.GetType().GetProperty(_propertyName, BindingFlags.Public | BindingFlags.Instance);
                            break;
                        }
                    }
                    else if (InherintsFromGenericList(parentProperty.PropertyType))
                    {
                        // List-typed properties are built whole by HandleListType and assigned;
                        // nothing else runs for this key.
                        propertySetter.SetProperty(netTargetObject.GetType(), parentProperty.Name, netTargetObject, HandleListType(currentJsonObject.get(_propertyName) as JSONObject, parentProperty.PropertyType));
                        continue;
                    }

                    string jsonElementName = string.Empty;
                    // Array properties take their JSON element name from XmlArrayItem, or else
                    // from XmlElement, so wrapped arrays such as {"Codes":{"code":[...]}} can be
                    // found by the element name.
                    if (parentProperty != null && parentProperty.PropertyType.IsArray)
                    {
                        var childJsonProperty = parentProperty.GetCustomAttributes(typeof(XmlArrayItemAttribute), true);
                        if (childJsonProperty.Length != 0 && ((XmlArrayItemAttribute)childJsonProperty[0]).ElementName != string.Empty)
                            jsonElementName = ((XmlArrayItemAttribute)childJsonProperty[0]).ElementName;

                        if (string.IsNullOrEmpty(jsonElementName))
                        {
                            childJsonProperty = parentProperty.GetCustomAttributes(typeof(XmlElementAttribute), true);
                            if (childJsonProperty.Length != 0 && ((XmlElementAttribute)childJsonProperty[0]).ElementName != string.Empty)
                                jsonElementName = ((XmlElementAttribute)childJsonProperty[0]).ElementName;
                        }
                    }

                    // A non-null result means the array was built and already assigned to the
                    // target inside SetPropertyToArray, so only the null case continues.
                    var resultJSONArray = HandleTypeChildOnJSONArray(currentJsonObject, netTargetObject, parentProperty.Name, parentProperty.PropertyType, jsonElementName);
                    if (resultJSONArray == null)
                    {
                        // Past this check the property exists and is writable; otherwise the whole
                        // build stops with NotSupportedException.
                        if (null == parentProperty || !parentProperty.CanWrite)
                        {
                            throw new NotSupportedException();
                        }

                        JSONObject childJSONObject;
                        JSONArray childJSONArrayObject;
                        object propertyValue;
                        // The "{Value}" key holds element text and is read by its literal name,
                        // because the stripped name "Value" would not match it.
                        if (key == "{Value}")
                        {
                            propertyValue = currentJsonObject.get("{Value}");
                        }
                        else
                        {
                            // A NullReferenceException raised by the JSON lookup skips this key
                            // instead of failing the build.
                            try
                            {
                                propertyValue = currentJsonObject.get(_propertyName);
                            }
                            catch (NullReferenceException ex)
                            {
                                continue;
                            }                            
                        }

                        // if type is JSON{} create new object
                        if ((childJSONObject = propertyValue as JSONObject) != null)
                        {
                            // The child instance is attached to the parent before it is filled, so
                            // the fill writes into the object the parent already holds.
                            object childinstance = instantiator.GetSimpleObjectInstance(parentProperty.PropertyType);

                            if (childinstance != null)
                            {
                                propertySetter.SetProperty(netTargetObject.GetType(), parentProperty.Name, netTargetObject, childinstance);
                                
                                // An object whose only member is "{Value}", such as
                                // {"{Value}":"abc"}, is element text. advanceSetProperties then
                                // reassigns the parent property from that text instead of filling
                                // the child.
                                if(childJSONObject.keys().Count() == 1 && childJSONObject.ToString().Contains("\"{Value}\":"))
                                {
                                    advanceSetProperties(netTargetObject, childJSONObject, parentProperty);
                                }
                                else
                                {
                                    SetProperties(childJSONObject, childinstance);
                                }
                            }
                            else if (childJSONObject.keys().Count() == 1 && childJSONObject.ToString().Contains("\"{Value}\":"))
                            {
                                advanceSetProperties(netTargetObject, childJSONObject, parentProperty);
                            }

                        }
                        else if ((childJSONArrayObject = propertyValue as JSONArray) != null)
                        {
                            // childJSONObject is null here because the JSONObject cast above
                            // failed; SetPropertyToArray builds the array and assigns it.
                            SetPropertyToArray(netTargetObject, childJSONObject, childJSONArrayObject, parentProperty.Name, parentProperty.PropertyType);
                        }
                        else
                        {
                            // The member's text is read as a string and converted below according
                            // to the property type.
                            string decryptedPassword = string.Empty;
                            if (key == "{Value}")
                            {
                                decryptedPassword = currentJsonObject.getString("{Value}");
                            }
                            else
                            {
                                try
                                {
                                    decryptedPassword = currentJsonObject.getString(_propertyName);
                                }
                                catch (NullReferenceException ex)
                                {
                                    continue;
                                }
                            }

                            object resultObject = null;

                            // Enum text parses ignoring case; empty text gives setEnumValue's 0.
                            if (parentProperty.PropertyType.BaseType == typeof(System.Enum))
                            {
                                resultObject = setEnumValue(decryptedPassword, parentProperty.PropertyType, false);
                            }
                            else
                            {
                                // Process nullable type
                                Type isNullableType = Nullable.GetUnderlyingType(parentProperty.PropertyType);

                                // For Nullable properties, non-empty text converts to the
                                // underlying type, with enums going through setEnumValue. Empty
                                // text gives that type's default instance, e.g. 0 for int?.
                                if (isNullableType != null)
                                {
                                    if (!string.IsNullOrEmpty(decryptedPassword))
                                    {
                                        if (isNullableType.BaseType == typeof(System.Enum))
                                        {
                                            resultObject = setEnumValue(decryptedPassword, parentProperty.PropertyType, true);
                                        }
                                        else
                                        {
                                            resultObject = Convert.ChangeType(FormatValue(decryptedPassword, isNullableType), isNullableType);

                                        }
                                    }
                                    else
                                        resultObject = instantiator.GetSimpleObjectInstance(isNullableType);
                                }
                                else if (!string.IsNullOrEmpty(decryptedPassword))
                                {
                                    // Base64 text decodes to the byte array.
                                    if (parentProperty.PropertyType.Equals(typeof(byte[])))
                                    {
                                        resultObject = Convert.FromBase64String(decryptedPassword.ToString());
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // The text "false" in any case is set directly on a
                                            // bool property. For string properties, "true" or
                                            // "false" is lowercased, so "TRUE" stores "true". All
                                            // other text converts with the invariant culture, so
                                            // "1.5" becomes 1.5 for a double.
                                            if (decryptedPassword.ToLower() == "false" && parentProperty.PropertyType.Equals(typeof(bool)))
                                                resultObject = false;
                                            else if ((decryptedPassword.ToLower() != "false" && decryptedPassword.ToLower() != "true") || !parentProperty.PropertyType.Equals(typeof(string)))
                                                resultObject = Convert.ChangeType(FormatValue(decryptedPassword, parentProperty.PropertyType), parentProperty.PropertyType, CultureInfo.InvariantCulture);
                                            else
                                                resultObject = Convert.ChangeType(FormatValue(decryptedPassword.ToLower(), parentProperty.PropertyType), parentProperty.PropertyType);
                                        }
                                        catch (Exception)
                                        {
                                            // When conversion fails, for example on a class that
                                            // wraps one value, a new instance is created. The text
                                            // goes into its Value property when it has several
                                            // properties, or into its only property otherwise. A
                                            // bool target gets true only for "true" in any case.
                                            object objValue = instantiator.GetSimpleObjectInstance(parentProperty.PropertyType);
                                            PropertyInfo prop = null;
                                            if (parentProperty.PropertyType.GetProperties().Count() > 1)
                                            {
                                                prop = parentProperty.PropertyType.GetProperty("Value");
                                            }
                                            else
                                            {
                                                prop = parentProperty.PropertyType.GetProperties()[0];
                                            }
                                            if (prop.PropertyType.Equals(typeof(bool)))
                                            {                                                
                                                bool propValue = false;
                                                propValue = decryptedPassword.ToString().ToLower() == "true" ? true : false;
                                                prop.SetValue(objValue, propValue, null);
                                            }
                                            else
                                            {
                                                prop.SetValue(objValue, decryptedPassword, null);
                                            }
                                            resultObject = objValue;
                                        }
                                    }
                                }
                                else
                                {
                                    // Empty text gives an empty array for array properties and a
                                    // default instance otherwise, which is null for string.
                                    resultObject = parentProperty.PropertyType.IsArray ? instantiator.GetArrayInstance(parentProperty.PropertyType.GetElementType(), 0) : instantiator.GetSimpleObjectInstance(parentProperty.PropertyType);
                                }
                            }
                            // Any non-null result sets the companion "<name>Specified" flag to
                            // true; a null result leaves the flag untouched.
                            if (resultObject != null)
                            {
                                setSpecifiedProperty(netTargetObject.GetType(), _propertyName, netTargetObject);
                            }

                            // Keys that themselves end in "Specified" are never written here from
                            // their JSON value, so such a flag cannot be cleared by the JSON.
                            if (!_propertyName.EndsWith("Specified"))
                            {
                                propertySetter.SetProperty(netTargetObject.GetType(), parentProperty.Name, netTargetObject, resultObject);
                            }
                                
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the text between the first colon and the last quote of the child's JSON text. For
        /// {"{Value}":"abc"}, the colon is at 10 and the last quote at 15, so the substring starts
        /// at 12 with length 15-10-2 = 3, giving abc. SetProperties then runs on the parent with
        /// the one-member object {prop:"abc"}, so the plain-text path converts and assigns it.
        /// </summary>
        private void advanceSetProperties(object netTargetObject, JSONObject childJSONObject, PropertyInfo prop)
        {
            string objectValue = childJSONObject.ToString();
            objectValue = objectValue.Substring(objectValue.IndexOf(":") + 2, objectValue.LastIndexOf("\"") - objectValue.IndexOf(":") - 2);
            JSONObject auxObject = new JSONObject();
            auxObject.put(prop.Name, objectValue);
            SetProperties(auxObject, netTargetObject);
        }

        /// <summary>
        /// Parses enum names ignoring case. With isNullable, the Nullable wrapper is removed first.
        /// Otherwise, empty text yields the boxed int 0 instead of calling Enum.Parse, which would
        /// reject it.
        /// </summary>
        private static object setEnumValue(string enumValue, Type PropertyType, bool isNullable)
        {
            object resultObject = null;
            if (isNullable)
            {
                resultObject = Enum.Parse(Nullable.GetUnderlyingType(PropertyType), enumValue.ToString(), true);
            }
            else
            {
                if (enumValue.GetType() == typeof(string))
                {
                    if (!string.IsNullOrEmpty(enumValue))
                    {
                        resultObject = Enum.Parse(PropertyType, enumValue.ToString(), true);
                    }
                    else
                    {
                        resultObject = 0;
                    }
                }
            }
            return resultObject;
        }

        public void setSpecifiedProperty(Type netTargetObject, string propertyName, object objectToAssign)
        {
            //specifiedvalues for properties
            // In this method sets specified values, that means that some properties on objects
            // are set like this:
            // "PropertyToSet" : "value"
            // "PropertyToSetSpecified": "true"
            string specifiedProperty = string.Format("{0}Specified", propertyName);
            PropertyInfo specifiedPropertyObject = netTargetObject.GetProperty(specifiedProperty, BindingFlags.Public | BindingFlags.Instance);
            // A missing or non-bool companion is ignored, so types without a Specified member are
            // left unchanged; for "Amount" only a bool AmountSpecified is set.
            if (specifiedPropertyObject != null && specifiedPropertyObject.PropertyType == typeof(bool))
            {
                propertySetter.SetProperty(netTargetObject, specifiedPropertyObject.Name, objectToAssign, true);
            }
        }

        /// <summary>
        /// Format a value according to the type
        /// </summary>
        /// <param name="value">value to format</param>
        /// <param name="type">type to compare</param>
        /// <returns>the formated value</returns>
        private object FormatValue(string value, Type type)
        {
            // bool text parses as true or false in any case; other bool text maps "0" to false and
            // anything else to true, so "yes" gives true. Guid text is parsed here. All other
            // types get the text back unchanged for Convert.ChangeType.
            bool result;
            if (type == typeof(bool)
                    && bool.TryParse(value.ToLower(), out result))
                return result;
            if (type == typeof(bool))
                return value == "0" ? false : true;
            if (type == typeof(Guid))
                return Guid.Parse(value);

            return value;
        }

        private object FormatValue(object value, Type type)
        {
            // Only "0" and "1" are mapped for bool; other values, such as "true", pass unchanged
            // to Convert.ChangeType.
            if (type == typeof(bool))
            {
                if (value.ToString().Equals("0") || value.ToString().Equals("1"))
                {
                    return value.ToString() == "0" ? false : true;
                }
            }
            return value;
        }

        /// <summary>
        /// Handle Children JSON Objects under Array
        /// </summary>
        /// <param name="currentJsonObject">Json Object to validate</param>
        /// <param name="netTargetObject">C# Object</param>
        /// <param name="propertyName">Property Name</param>
        /// <param name="propertyType">Property Type</param>
        /// <returns></returns>
        private Array HandleTypeChildOnJSONArray(JSONObject currentJsonObject, object netTargetObject, string propertyName, Type propertyType, string serializableItemName)
        {
            // Handles XML-style wrapped arrays, where the property's value is an object holding
            // the items under an element name, as in {"Ids":{"int":[1,2]}}. Only arrays and by-ref
            // arrays qualify; every unhandled case returns null, so callers try the other shapes.
            if (propertyType.IsArray || IsArrayByRef(propertyType))
            {
                var valueObject = currentJsonObject.get(propertyName);

                var valueJSONObject = valueObject as JSONObject;
                if (valueJSONObject != null)
                {
                    Type elementType = null;
                    if (propertyType.IsArray)
                    {
                        elementType = propertyType.GetElementType();
                    }
                    else if (IsArrayByRef(propertyType))
                    {
                        // A by-ref array such as int[]& needs two GetElementType steps: the first
                        // gives int[], the second gives int.
                        elementType = propertyType.GetElementType().GetElementType();
                    }

                    // The CLR name (e.g. Int32) is tried first. Failing that, a Nullable is
                    // unwrapped and the alias table applied, so an int? element is looked up as
                    // "int".
                    string elementName = elementType.Name;

                    // If not get Type 
                    if (!valueJSONObject.has(elementName))
                    {
                        var elementNullableType = Nullable.GetUnderlyingType(elementType);
                        if (elementNullableType != null)
                        {
                            elementType = elementNullableType;
                            elementName = elementNullableType.Name;
                        }

                        if (Aliases.ContainsKey(elementType))
                        {
                            elementName = Aliases[elementType];
                        }
                    }

                    // In some cases the array name is within an internal property 
                    if (!valueJSONObject.has(elementName) && !string.IsNullOrEmpty(serializableItemName))
                    {
                        elementName = serializableItemName;
                    }

                    if (valueJSONObject.has(elementName))
                    {
                        var valueJSONArrayObject = valueJSONObject.get(elementName) as JSONArray;
                        if (valueJSONArrayObject != null)
                        {
                            return SetPropertyToArray(netTargetObject, valueJSONObject, valueJSONArrayObject, propertyName, propertyType);
                        }
                        else
                        {
                            // A single item arrives as an object or scalar rather than an array,
                            // so the text is rewritten: "[" goes after the first colon and "]"
                            // before the last brace. This turns {"int":5} into {"int":[5]} and
                            // {"Item":{"a":1}} into {"Item":[{"a":1}]}.
                            string jsonObject = valueJSONObject.ToString();
                            string auxResult = jsonObject.Insert(jsonObject.IndexOf(":") + 1, "[");
                            valueJSONObject = new JSONObject(auxResult.Insert(auxResult.LastIndexOf("}"), "]"));

                            valueJSONArrayObject = valueJSONObject.get(elementName) as JSONArray;
                            if (valueJSONArrayObject != null)
                            {
                                return SetPropertyToArray(netTargetObject, valueJSONObject, valueJSONArrayObject, propertyName, propertyType);
                            }
                        }
                    }
                    else if (currentJsonObject.has(elementName))
                    {
                        // When the element name sits beside the wrapper rather than inside it,
                        // getPropertyArray takes the items from the enclosing object.
                        return getPropertyArray(currentJsonObject, valueJSONObject, netTargetObject, elementName, propertyType);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the array under propertyName, which is the element name here and is also the
        /// member SetPropertyToArray assigns. Arrays of two or more items are used directly.
        /// Shorter ones are reparsed inside a fresh one-member object. A missing array falls back
        /// to wrapping childJSON as a single item.
        /// </summary>
        private Array getPropertyArray(JSONObject currentJsonObject, JSONObject childJSON, object netTargetObject, string propertyName, Type propertyType)
        {
            JSONArray valueJSONArrayObject = currentJsonObject.get(propertyName) as JSONArray;
            if (valueJSONArrayObject != null && valueJSONArrayObject.length() > 1)
            {
                return SetPropertyToArray(netTargetObject, currentJsonObject, valueJSONArrayObject, propertyName, propertyType);
            }
            else if (valueJSONArrayObject != null)
            {
                childJSON = new JSONObject("{" + (string.Format("\"{0}\" : {1}", propertyName, valueJSONArrayObject.ToString())) + "}");
                valueJSONArrayObject = childJSON.get(propertyName) as JSONArray;
                if (valueJSONArrayObject != null)
                {
                    return SetPropertyToArray(netTargetObject, childJSON, valueJSONArrayObject, propertyName, propertyType);
                }
            }
            else
            {
                // For example, childJSON {"a":1} with the name "Item" becomes {"Item" :
                // [{"a":1}]}.
                childJSON = new JSONObject("{" + (string.Format("\"{0}\" : [{1}]", propertyName, childJSON.ToString())) + "}");
                valueJSONArrayObject = childJSON.get(propertyName) as JSONArray;
                if (valueJSONArrayObject != null)
                {
                    return SetPropertyToArray(netTargetObject, childJSON, valueJSONArrayObject, propertyName, propertyType);
                }
            }
            return null;
        }

        /// <summary>
        /// True for a by-ref type whose target is an array, such as the int[]&amp; of a ref or out
        /// int[] parameter.
        /// </summary>
        private bool IsArrayByRef(Type propertyType)
        {
            return propertyType.IsByRef && propertyType.GetElementType() != null && propertyType.GetElementType().IsArray;
        }

        /// <summary>
        /// Parse JSONArray to C#Type
        /// </summary>
        /// <param name="currentJsonObject">Json object</param>
        /// <param name="netTargetObject">C# Target object</param>
        /// <param name="childJSONArrayObject">json array object to parse</param>
        /// <param name="propertyName">Property Name</param>
        /// <param name="PropertyType">Property Type</param>
        /// <returns>Array with values setted</returns>
        private Array SetPropertyToArray(object netTargetObject,
                JSONObject childJSONObject,
                JSONArray childJSONArrayObject,
                string propertyName,
                Type PropertyType
            )
        {

            // By-ref array types are unwrapped to their element type, so int[] and int[]& both
            // give int.
            Type elementTypeByRef = GetElementTypeByRef(PropertyType);

            // The result has exactly as many slots as the JSON array has elements.
            Array childValueArray = instantiator.GetArrayInstance(elementTypeByRef, childJSONArrayObject.Length);
            for (int i = 0; i < childJSONArrayObject.Length; i++)
            {
                object childValue = null;
                bool isNullable = false;

                // Non-primitive, non-nullable elements are handled by kind, and each branch moves
                // on to the next element. Primitive and Nullable elements fall through to the
                // conversion below.
                if (!IsPrimitiveType(elementTypeByRef))
                {
                    isNullable = IsNullable(elementTypeByRef);

                    if (isNullable == false)
                    {
                        // byte[] elements decode from Base64, enums parse ignoring case, and Guids
                        // parse from their text.
                        if (elementTypeByRef.Equals(typeof(byte[])))
                        {
                            childValue = Convert.FromBase64String(((object)(childJSONArrayObject.get(i))).ToString());
                            childValueArray.SetValue(childValue, i);
                            continue;
                        }
                        else if (elementTypeByRef.BaseType == typeof(System.Enum))
                        {
                            object resultValueEnum = childJSONArrayObject.get(i);
                            childValue = Enum.Parse(elementTypeByRef, resultValueEnum.ToString(), true);
                            childValueArray.SetValue(childValue, i);
                            continue;
                        }
                        else if (elementTypeByRef == typeof(System.Guid))
                        {
                            childValue = Guid.Parse(((object)(childJSONArrayObject.get(i))).ToString());
                            childValueArray.SetValue(childValue, i);
                            continue;
                        }

                        // Object elements fill a new instance. Any exception in this block leads
                        // to the catch, which treats the element as a single value.
                        try
                        {
                            childJSONObject = childJSONArrayObject.getJSONObject(i);
                            childValue = instantiator.GetSimpleObjectInstance(elementTypeByRef);
                            SetProperties(childJSONObject, childValue);
                            childValueArray.SetValue(childValue, i);
                            continue;
                        }
                        catch (Exception ex)
                        {
                            // The raw element is written into the first public property of a new
                            // instance, for types that wrap one value.
                            object fromObject = childJSONArrayObject.get(i);
                            object toObject = instantiator.GetSimpleObjectInstance(elementTypeByRef);
                            PropertyInfo[] objPropertys = elementTypeByRef.GetProperties();
                            objPropertys[0].SetValue(toObject, fromObject, null);
                            childValue = toObject;
                            childValueArray.SetValue(childValue, i);
                            continue;
                        }

                    }
                }

                var childJSONElementValue = childJSONArrayObject.get(i);
                if (_primitiveArraysContainsElementType && childJSONElementValue is JSONObject)
                {
                    // An element wrapped as an object like {"int":"5"} keeps only the first
                    // property's value, which is converted below like a plain element.
                    childJSONElementValue =
                        ((((JToken.Parse(childJSONElementValue.ToString())).ElementAt(0) as JProperty)).Value).ToString();
                }
                // For Nullable elements, non-empty text converts to the underlying type; empty
                // text stores the instantiator's result for the Nullable type itself.
                if (isNullable)
                {
                    if (!string.IsNullOrEmpty(childJSONElementValue.ToString()))
                    {
                        Type IsNullableType = Nullable.GetUnderlyingType(elementTypeByRef);
                        if (IsNullableType != null)
                        {
                            if (!string.IsNullOrEmpty(childJSONElementValue.ToString()))
                                childValue = Convert.ChangeType(FormatValue(childJSONElementValue, IsNullableType), IsNullableType);
                            else
                                childValue = instantiator.GetSimpleObjectInstance(IsNullableType);
                        }
                        else
                        {
                            childValue = Convert.ChangeType(FormatValue(childJSONElementValue, elementTypeByRef), elementTypeByRef);
                        }
                    }
                    else
                        childValue = instantiator.GetSimpleObjectInstance(elementTypeByRef);
                }
                else
                {
                    // Primitive elements pass through FormatValue first, so "1" in a bool[]
                    // becomes true.
                    childValue = Convert.ChangeType(FormatValue(childJSONElementValue, elementTypeByRef), elementTypeByRef);
                }

                childValueArray.SetValue(childValue, i);
            }

            // With a target, the array is also assigned to propertyName; root-level calls pass
            // null and use only the return value.
            if (netTargetObject != null)
                propertySetter.SetProperty(netTargetObject.GetType(), propertyName, netTargetObject, childValueArray);

            return childValueArray;
        }

        private Type GetElementTypeByRef(Type PropertyType)
        {
            Type elementTypeByRef = null;

            if (IsArrayByRef(PropertyType))
            {
                elementTypeByRef = PropertyType.GetElementType().GetElementType();
            }
            else
            {
                elementTypeByRef = PropertyType.GetElementType();
            }

            return elementTypeByRef;
        }

        private bool IsNullable(Type type)
        {
            if (Nullable.GetUnderlyingType(type) != null)
                return true;

            return false;
        }

        /// <summary>
        /// Treats string, DateTime and decimal as simple values along with the CLR primitives, so
        /// they are converted with Convert.ChangeType instead of being filled as objects.
        /// </summary>
        private bool IsPrimitiveType(Type type)
        {
            return type.IsPrimitive ||
                (type == typeof(char)) ||
                (type == typeof(string)) ||
                (type == typeof(DateTime)) ||
                (type == typeof(decimal));
        }

        private void ValidateInput(Type type)
        {
            if (type == null)
            {
                throw new NullWSParameterTypeException(PrireNor.Defs.BaseApplicationException.ENumberError.NullWSParameterNullType,
                                                       "Web service parameter type should not be null");
            }
        }
    }
}
