/*
 * Builds the argument array for a reflected method from a JSON request body. Each parameter's
 * value is cut out of the body and rewrapped as {"name": value}. Simple values and arrays go to
 * the object builder. Complex types are filled member by member by walking their public fields and
 * properties recursively. The flag given to LoadParametersValues is kept in a field and read by
 * every later builder call, so each call to it sets state that the private methods depend on.
 * Member names can be remapped through a Name attribute argument or an XmlArrayItem element name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

using Prirenor.Injection.Attributes;
using PrireNor.Interop;
using Prirenor.UtilCommon.JSON;
using Newtonsoft.Json.Linq;

using PrireNor.Interop.BusinessLogic;
using PrireNor.Interop.ServiceInvokator;

namespace PrireNor.Interop.ServiceInvokator
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class LoaderService : ILoaderService
    {
        //Fields
        private IObjectBuilder _objectBuilder;
        private IInstantiator _instantiator;
        private IPropertySetter _propertySetter;

        /// <summary>
        /// Set at the start of each LoadParametersValues call and passed to every GetObjectInstance
        /// call that follows, so the private methods don't need it as a parameter.
        /// </summary>
        private bool _primitiveArraysContainsElementType;

        //Constructor      

        public LoaderService(IObjectBuilder objectBuilder, IInstantiator instantiator, IPropertySetter propertySetter)
        {
            _objectBuilder = objectBuilder;
            _instantiator = instantiator;
            _propertySetter = propertySetter;
        }

        public object[] LoadParametersValues(MethodInfo method, String json, bool primitiveArraysContainsElementType)
        {
            // A null or empty body yields an empty array even when the method declares parameters.
            if (string.IsNullOrEmpty(json))
            {
                return new object[] { };
            }

            _primitiveArraysContainsElementType = primitiveArraysContainsElementType;

            List<object> result = new List<object>();
            {
                var parameters = method.GetParameters();
                for (int i = 0; i < parameters.Length; i++)
                {
                    var parameterName = parameters[i].Name;
                    var parameterType = parameters[i].ParameterType;
                    var parameterFromJson = GetJSON(json, parameters[i].Name);
                    // The whole body is passed as well as the extracted piece, because complex
                    // parameters are browsed against the full JSON.
                    var parameter = GetParameterInstance(json, parameterFromJson, parameters[i], method.Name);
                    result.Add(parameter);
                }
            }

            return result.ToArray();
        }

        private object GetParameterInstance(string json, String jsonForBuilder, ParameterInfo parameterInfo, string methodName)
        {
            var memberFields = new List<MemberInfo>();
            memberFields.AddRange(parameterInfo.ParameterType.GetFields(BindingFlags.Instance | BindingFlags.Public));

            // && binds tighter than ||, so any type with public instance fields is always browsed.
            // Otherwise browsing happens only when the extracted JSON is "{}" and the type is
            // neither primitive-like nor an array.
            if (jsonForBuilder.Equals("{}") && !IsPrimitive(parameterInfo.ParameterType) && !parameterInfo.ParameterType.IsArray || memberFields.Count > 0)
            {
                return BrowseProperties(json, parameterInfo.ParameterType, methodName);
            }
            else
            {
                var paramObject = _objectBuilder.GetObjectInstance(jsonForBuilder, parameterInfo.Name, parameterInfo.ParameterType, _primitiveArraysContainsElementType, string.Empty);
                return paramObject;
            }
        }

        private object BrowseProperties(string json, Type type, string methodName)
        {
            // The instance is created before the loop and returned even if an exception stops the
            // loop partway, so the result can be partly filled.
            object item = _instantiator.GetSimpleObjectInstance(type);
            try
            {
                foreach (var prop in GetFieldsAndProperties(type, BindingFlags.Instance | BindingFlags.Public))
                {
                    var memberCustomAttributeArgument = default(CustomAttributeNamedArgument?);
                    // Only the first custom attribute is examined, and only its named argument
                    // called Name; constructor arguments are not read.
                    IList<CustomAttributeData> customAttributes = prop.GetCustomAttributesData();
                    if (customAttributes!=null && customAttributes.Count>0)
                    {
                         memberCustomAttributeArgument = customAttributes[0].NamedArguments.FirstOrDefault(a => a.MemberName == "Name");
                    }
                     
                    object itemProp = null;
                    var propName = string.Empty;

                    // Members here come only from GetFieldsAndProperties, so the throwing default
                    // branch of GetMemberUnderlyingType is not reached.
                    Type t = LoaderService.GetMemberUnderlyingType(prop);
                    if (t != null)
                    {
                        if (t.IsArray)
                        {
                            object[] memberAttributes = prop.GetCustomAttributes(typeof(XmlArrayItemAttribute), true);
                            if (memberAttributes.Length > 0 && ((XmlArrayItemAttribute)memberAttributes[0]).ElementName != string.Empty)
                            {
                                // The XmlArrayItem element name is kept in propName and passed to
                                // the builder later.
                                propName = ((XmlArrayItemAttribute)memberAttributes[0]).ElementName;

                                var arrCustAttributes = t.GetCustomAttributes(true);
                                if (IsPrimitive(t.GetElementType()) && arrCustAttributes.Length > 0)
                                {
                                    // This replaces every occurrence of the element name anywhere
                                    // in the JSON text. Because json is reassigned, members
                                    // processed afterwards see the rewritten text.
                                    json = json.Replace(propName, prop.Name);
                                }
                            }
                        }
                    }

                    var jsonPropVal = "{}";
                    var jsonOj = new JSONObject(json);
                    // Handles a body wrapped in the type's name. For type Order and body
                    // {"Order":{"Id":1}}, member Id reads from the inner object and gets {"Id":1}.
                    if (jsonOj.has(type.Name))
                    {
                        var jsonObj = jsonOj.getJSONObject(type.Name);
                        if (jsonObj != null)
                            jsonPropVal = GetJSON(jsonObj.ToString(), prop.Name);
                    }
                    else if (MemberAttributeArgumentHasValue(memberCustomAttributeArgument) && !jsonOj.has(prop.Name))
                    {
                        // The attribute's name is used only when the JSON has no key matching the
                        // member's own name.
                        jsonPropVal = GetJSON(json, memberCustomAttributeArgument.Value.TypedValue.Value.ToString());
                    }
                    else
                    {
                        jsonPropVal = GetJSON(json, prop.Name);
                    }
                    
                    var nestedJson = json;
                    // With no value found for a complex member, it recurses into the member's type
                    // using the current JSON. A non-plain-object result is kept. A plain
                    // System.Object result is discarded instead, and one level of wrapping is
                    // peeled off before retrying.
                    while (jsonPropVal.Equals("{}") && !IsPrimitive(t) && !t.IsArray)
                    {
                        itemProp = BrowseProperties(nestedJson, t, methodName);

                        if (itemProp.GetType().FullName.Equals("System.Object"))
                            itemProp = null;
                        else
                            break;
                        // Peels one wrapper: {"a":{"Id":1}} loses everything up to the first colon
                        // and then its last brace, giving {"Id":1}.
                        nestedJson = nestedJson.Remove(0, nestedJson.IndexOf(":") + 1);
                        if (nestedJson.LastIndexOf("}") < 0)
                            break;
                        nestedJson = nestedJson.Remove(nestedJson.LastIndexOf("}"), 1);
                        jsonPropVal = GetJSON(nestedJson, prop.Name);
                    }

                    // JSON converted from XML stores text nodes under #cdata-section. The member's
                    // inner value is taken, and that key is renamed to the member name.
                    if (jsonPropVal.Contains("#cdata-section"))
                    {
                        JSONObject jsonObject = new JSONObject(jsonPropVal);
                        jsonPropVal = jsonObject.get(prop.Name).ToString();
                        jsonPropVal = jsonPropVal.Replace("#cdata-section", prop.Name);
                    }

                    var param = prop.Name;
                    if (MemberAttributeArgumentHasValue(memberCustomAttributeArgument))
                        param = memberCustomAttributeArgument.Value.TypedValue.Value.ToString();

                    if (itemProp == null)
                        itemProp = _objectBuilder.GetObjectInstance(jsonPropVal, param, t, _primitiveArraysContainsElementType, propName);

                    if (itemProp != null)
                    {
                        // Called for every member that produced a value, before the member itself
                        // is assigned.
                        _objectBuilder.setSpecifiedProperty(type, prop.Name, item);
                    }
                    // Members named ...Specified are never assigned from JSON here.
                    if (!prop.Name.EndsWith("Specified"))
                        _propertySetter.SetProperty(type, prop.Name, item, itemProp);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the caller receives whatever was set before the
                // failure.
                InterfaceErrorLogger.TraceError(ex);
            }

            return item;
        }

        /// <summary>
        /// True only when the Name argument was found and its value is non-null.
        /// </summary>
        private static bool MemberAttributeArgumentHasValue(CustomAttributeNamedArgument? memberCustomAttributeArgument)
        {
            if (memberCustomAttributeArgument.HasValue)
            {
                var hasValue = memberCustomAttributeArgument.Value.TypedValue.Value != null;
                return hasValue;
            }
            return false;
        }

        public static Type GetMemberUnderlyingType(MemberInfo member)
        {
            switch (member.MemberType)
            {
                case MemberTypes.Field:
                    return ((FieldInfo)member).FieldType;
                case MemberTypes.Property:
                    return ((PropertyInfo)member).PropertyType;
                case MemberTypes.Event:
                    return ((EventInfo)member).EventHandlerType;
                default:
                    throw new ArgumentException("MemberInfo must be if type FieldInfo, PropertyInfo or EventInfo", "member");
            }
        }

        /// <summary>
        /// Fields come before properties, so BrowseProperties handles all fields first.
        /// </summary>
        public static List<MemberInfo> GetFieldsAndProperties(Type type, BindingFlags bindingAttr)
        {
            List<MemberInfo> targetMembers = new List<MemberInfo>();

            targetMembers.AddRange(type.GetFields(bindingAttr));
            targetMembers.AddRange(type.GetProperties(bindingAttr));

            return targetMembers;
        }

        /// <summary>
        /// Gets the json for the given parameter
        /// </summary>
        private string GetJSON(string json, string parameterName)
        {
            // The literal text null is treated like an absent value.
            if (json.Equals("null"))
            {
                return "{}";
            }
            // JObject.Parse requires a JSON object, so a top-level array or scalar body throws
            // here.
            object result = JObject.Parse(json)[parameterName];

            // An empty string value such as {"name":""} is also mapped to "{}".
            if (result != null && result.ToString() == string.Empty)
            {
                return "{}";
            }
            return GetJSONForObjectBuilder(result, parameterName);
        }

        /// <summary>
        /// Wraps a value as {"parameterName": value} for the object builder.
        /// </summary>
        private string GetJSONForObjectBuilder(object contentJson, string parameterName)
        {
            var jsonSalida = new JSONObject();

            var token = contentJson as JValue;

            if (token != null)
            {
                if (token.Type == Newtonsoft.Json.Linq.JTokenType.Float ||
                    token.Type == Newtonsoft.Json.Linq.JTokenType.Date)
                {
                    // Float and date values are passed as their string form, so 1.5 is put as the
                    // text "1.5".
                    contentJson = contentJson.ToString();
                }
            }
            if (token != null && token.Type == Newtonsoft.Json.Linq.JTokenType.Boolean)
            {
                // Boolean tokens are unwrapped to a plain bool before being put.
                contentJson = token.Value<bool>();
            }
            jsonSalida.put(parameterName, contentJson);

            return jsonSalida.ToString();
        }

        private bool IsPrimitive(Type type)
        {
            // Besides CLR primitives, this treats string, decimal, DateTime, enums and every
            // Nullable<T> as simple values.
            return type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                || IsNullable(type) || type.IsEnum;
        }

        private bool IsNullable(Type type)
        {
            if (Nullable.GetUnderlyingType(type) != null)
            {
                return true;
            }
            return false;
        }
    }
}
