/*
 * Reads and writes CMIS 1.0 property collections across the generated proxy types of several
 * services, which each declare their own cmisProperty types, so every read helper is repeated per
 * namespace. Reading goes through searchForProperty, which matches an entry via getPropertyName,
 * and then getPropertyValue, which returns the first element of that entry's value array. Writing
 * goes the other way: ModifyProperty turns a name-to-value dictionary into typed single-valued
 * ObjectService properties, and BuildPropertyType or BuildFilePropertyType pack such a list into
 * the Items array of a cmisPropertiesType. The class holds no fields, so calls share no state.
 */
using PrireNor.ContentManager.CMIS.CMIS10.DiscoveryService;
using PrireNor.ContentManager.CMIS.CMIS10.NavigationService;
using PrireNor.ContentManager.CMIS.CMIS10.ObjectService;
using PrireNor.ContentManager.CMIS.CMIS10.RepositoryService;
using PrireNor.ContentManager.CMIS.CMIS10.VersioningService;
using PrireNor.ContentManager.ExceptionManagement;
using PrireNor.Defs;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using ObjectService = PrireNor.ContentManager.CMIS.CMIS10.ObjectService;

namespace PrireNor.ContentManager.CMIS
{
    class CCMISUtil
    {

        #region getPropertyName  

        /// <summary>
        /// Prefers propertyDefinitionId and falls back to localName only when the id is null; an
        /// empty id is returned as it is. A null property gives null. The three overloads below
        /// repeat this rule for the discovery, navigation and versioning types, which are distinct
        /// types despite sharing the name.
        /// </summary>
        public string getPropertyName(PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisProperty property)
        {
            string propertyName = null;
            if (property != null)
            {
                propertyName = property.propertyDefinitionId != null ? property.propertyDefinitionId : property.localName;
            }
            return propertyName;
        }

        public string getPropertyName(PrireNor.ContentManager.CMIS.CMIS10.DiscoveryService.cmisProperty property)
        {
            string propertyName = null;
            if (property != null)
            {
                propertyName = property.propertyDefinitionId != null ? property.propertyDefinitionId : property.localName;
            }
            return propertyName;
        }

        public string getPropertyName(PrireNor.ContentManager.CMIS.CMIS10.NavigationService.cmisProperty property)
        {
            string propertyName = null;
            if (property != null)
            {
                propertyName = property.propertyDefinitionId != null ? property.propertyDefinitionId : property.localName;
            }
            return propertyName;
        }

        public string getPropertyName(PrireNor.ContentManager.CMIS.CMIS10.VersioningService.cmisProperty property)
        {
            string propertyName = null;
            if (property != null)
            {
                propertyName = property.propertyDefinitionId != null ? property.propertyDefinitionId : property.localName;
            }
            return propertyName;
        }

        #endregion

        #region getPropertyValue  

        /// <summary>
        /// Reads the property's "value" member by reflection, so one method serves every concrete
        /// property subclass, then returns only its first element. The runtime type name picks the
        /// conversion. Date-times come back as text, decimals as text from ToString in the current
        /// culture, and booleans as a boxed bool. Any other type returns the raw first element. A
        /// null property, a null value array, or an empty array in the generic branch all give
        /// null.
        /// </summary>
        public object getPropertyValue(PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisProperty property)
        {
            if (property != null)
            {

                Type reptype = property.GetType();
                PropertyInfo pi = reptype.GetProperty("value");
                if (pi.GetValue(property, null) == null)
                {
                    return null;
                }
                if (null != pi && pi.CanRead)
                {
                    if (reptype.Name == "cmisPropertyDateTime")
                    {
                        // Formats with the UI culture's short date pattern, a space, then its
                        // short time pattern; with en-US as UI culture that is "M/d/yyyy h:mm tt",
                        // so seconds are not kept in the returned text.
                        return ((DateTime?[])pi.GetValue(property, null))[0].Value.ToString(Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern + " " + Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortTimePattern);
                    }
                    else if (reptype.Name == "cmisPropertyDecimal")
                    {
                        return ((decimal?[])pi.GetValue(property, null))[0].Value.ToString();
                    }
                    else if (reptype.Name == "cmisPropertyBoolean")
                    {
                        // The result is a boxed bool, not a string, so callers that cast the
                        // return value to string cannot use it for boolean properties.
                        return Convert.ToBoolean(((bool[])pi.GetValue(property, null))[0]);
                    }
                    else
                    {
                        // Relies on array covariance: a string[] value array, for example, can be
                        // read through object[] without copying.
                        object[] values = ((object[])(pi.GetValue(property, null)));
                        if (values != null && values.Length != 0)
                        {
                            return values[0];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same conversion as the ObjectService overload, applied to the discovery service's
        /// property types; the two must be changed together to stay consistent.
        /// </summary>
        public object getPropertyValue(PrireNor.ContentManager.CMIS.CMIS10.DiscoveryService.cmisProperty property)
        {
            if (property != null)
            {

                Type reptype = property.GetType();
                PropertyInfo pi = reptype.GetProperty("value");
                if (pi.GetValue(property, null) == null)
                {
                    return null;
                }
                if (null != pi && pi.CanRead)
                {
                    if (reptype.Name == "cmisPropertyDateTime")
                    {
                        return ((DateTime?[])pi.GetValue(property, null))[0].Value.ToString(Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern + " " + Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortTimePattern);
                    }
                    else if (reptype.Name == "cmisPropertyDecimal")
                    {
                        return ((decimal?[])pi.GetValue(property, null))[0].Value.ToString();
                    }
                    else if (reptype.Name == "cmisPropertyBoolean")
                    {
                        return Convert.ToBoolean(((bool[])pi.GetValue(property, null))[0]);
                    }
                    else
                    {
                        object[] values = ((object[])(pi.GetValue(property, null)));
                        if (values != null && values.Length != 0)
                        {
                            return values[0];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Has only the date-time branch; every other property type, including decimals and
        /// booleans, goes through the generic first-element branch.
        /// </summary>
        public object getPropertyValue(PrireNor.ContentManager.CMIS.CMIS10.NavigationService.cmisProperty property)
        {
            if (property != null)
            {

                Type reptype = property.GetType();
                PropertyInfo pi = reptype.GetProperty("value");
                if (pi.GetValue(property, null) == null)
                {
                    return null;
                }
                if (null != pi && pi.CanRead)
                {
                    if (reptype.Name == "cmisPropertyDateTime")
                    {
                        return ((DateTime?[])pi.GetValue(property, null))[0].Value.ToString(Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern + " " + Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortTimePattern);
                    }
                    else
                    {
                        object[] values = ((object[])(pi.GetValue(property, null)));
                        if (values != null && values.Length != 0)
                        {
                            return values[0];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Treats date-time and boolean values specially but has no decimal branch, so decimals
        /// take the generic first-element path.
        /// </summary>
        public object getPropertyValue(PrireNor.ContentManager.CMIS.CMIS10.VersioningService.cmisProperty property)
        {
            if (property != null)
            {

                Type reptype = property.GetType();
                PropertyInfo pi = reptype.GetProperty("value");
                if (pi.GetValue(property, null) == null)
                {
                    return null;
                }
                if (null != pi && pi.CanRead)
                {
                    if (reptype.Name == "cmisPropertyDateTime")
                    {
                        return ((DateTime?[])(pi.GetValue(property, null)))[0].Value.ToString(Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern + " " + Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortTimePattern);
                    }
                    else if (reptype.Name == "cmisPropertyBoolean")
                    {
                        return Convert.ToBoolean(((bool[])pi.GetValue(property, null))[0]);
                    }
                    else
                    {
                        object[] values = ((object[])(pi.GetValue(property, null)));
                        if (values != null && values.Length != 0)
                        {
                            return values[0];
                        }
                    }
                }
            }
            return null;
        }
        #endregion

        #region searchForProperty

        /// <summary>
        /// Scans Items in order and returns the first entry whose name from getPropertyName equals
        /// propertyName. String.Equals compares ordinally and case-sensitively, so "cmis:Name" does
        /// not match "cmis:name", and with duplicate names the earliest entry wins. Null
        /// properties, a null or empty Items array, or a null or empty name return null without
        /// scanning.
        /// </summary>
        public PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisProperty searchForProperty(PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisPropertiesType properties, string propertyName)
        {
            if (properties != null
                && properties.Items != null
                && properties.Items.Length != 0
                && propertyName != null && !"".Equals(propertyName))
            {

                foreach (PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisProperty item in properties.Items)
                {
                    string propId = getPropertyName(item);
                    if (propId != null && propId.Equals(propertyName))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same first-match lookup over the discovery service's property types.
        /// </summary>
        public PrireNor.ContentManager.CMIS.CMIS10.DiscoveryService.cmisProperty searchForProperty(PrireNor.ContentManager.CMIS.CMIS10.DiscoveryService.cmisPropertiesType properties, string propertyName)
        {
            if (properties != null
                && properties.Items != null
                && properties.Items.Length != 0
                && propertyName != null && !"".Equals(propertyName))
            {

                foreach (PrireNor.ContentManager.CMIS.CMIS10.DiscoveryService.cmisProperty item in properties.Items)
                {
                    string propId = getPropertyName(item);
                    if (propId != null && propId.Equals(propertyName))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same first-match lookup over the navigation service's property types.
        /// </summary>
        public PrireNor.ContentManager.CMIS.CMIS10.NavigationService.cmisProperty searchForProperty(PrireNor.ContentManager.CMIS.CMIS10.NavigationService.cmisPropertiesType properties, string propertyName)
        {
            if (properties != null
                && properties.Items != null
                && properties.Items.Length != 0
                && propertyName != null && !"".Equals(propertyName))
            {

                foreach (PrireNor.ContentManager.CMIS.CMIS10.NavigationService.cmisProperty item in properties.Items)
                {
                    string propId = getPropertyName(item);
                    if (propId != null && propId.Equals(propertyName))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same first-match lookup over the versioning service's property types.
        /// </summary>
        public PrireNor.ContentManager.CMIS.CMIS10.VersioningService.cmisProperty searchForProperty(PrireNor.ContentManager.CMIS.CMIS10.VersioningService.cmisPropertiesType properties, string propertyName)
        {
            if (properties != null
                && properties.Items != null
                && properties.Items.Length != 0
                && propertyName != null && !"".Equals(propertyName))
            {

                foreach (PrireNor.ContentManager.CMIS.CMIS10.VersioningService.cmisProperty item in properties.Items)
                {
                    string propId = getPropertyName(item);
                    if (propId != null && propId.Equals(propertyName))
                    {
                        return item;
                    }
                }
            }
            return null;
        }
        #endregion

        #region GetPropertyValue by type
        /// <summary>
        /// Combines lookup and read, returning null when the property is missing or has no value.
        /// The cast to string holds for text values and for date-times, which getPropertyValue
        /// already formats as text; a boxed bool result would make the cast throw.
        /// </summary>
        public string GetPropertyValue(PrireNor.ContentManager.CMIS.CMIS10.NavigationService.cmisPropertiesType Property, string PropertyName)
        {
            PrireNor.ContentManager.CMIS.CMIS10.NavigationService.cmisProperty cProperty = searchForProperty(Property, PropertyName);
            return (string)getPropertyValue(cProperty);
        }

        /// <summary>
        /// ObjectService counterpart of the navigation overload above, with the same null results
        /// and the same restriction to values that come back as text.
        /// </summary>
        public string GetPropertyValue(PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisPropertiesType Property, string PropertyName)
        {
            PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisProperty cProperty = searchForProperty(Property, PropertyName);
            return (string)getPropertyValue(cProperty);
        }
        #endregion

        #region Build properties object
        /// <summary>
        /// Copies the list into a new Items array of exactly Properties.Count slots, keeping list
        /// order; an empty list gives an empty array, and a null list throws when Count is read.
        /// </summary>
        public PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisPropertiesType BuildPropertyType(List<PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisProperty> Properties)
        {
            int i = 0;
            PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisPropertiesType cmisPropertyId = new PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisPropertiesType();
            cmisPropertyId.Items = new PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisProperty[Properties.Count];
            foreach (PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisProperty prop in Properties)
            {
                object o = new object();
                o = prop;
                cmisPropertyId.Items.SetValue(o, i);
                i++;
            }
            return cmisPropertyId;
        }

        /// <summary>
        /// Lays out the caller's properties first, then two fixed entries: cmis:objectTypeId set to
        /// Type and cmis:name set to FileName. Example: with three properties, Items has five
        /// slots, with indices 0 to 2 for the list, 3 for the type id and 4 for the name. With an
        /// empty list the result holds just those two entries at 0 and 1.
        /// </summary>
        public PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisPropertiesType BuildFilePropertyType(string FileName, string Type, List<PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisProperty> Properties)
        {
            int i = 0;
            PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisPropertiesType cmisPropertyId = new PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisPropertiesType();

            // Always 2, which is the number of fixed entries appended after the list.
            int sumar = Properties.Count == 0 ? 2 : 2;
            cmisPropertyId.Items = new PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisProperty[Properties.Count + sumar];
            object o1, o2;
            foreach (PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisProperty prop in Properties)
            {
                object o = new object();
                o = prop;
                cmisPropertyId.Items.SetValue(o, i);
                i++;
            }

            PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisPropertyId prop1 = new PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisPropertyId();
            prop1.propertyDefinitionId = "cmis:objectTypeId";
            prop1.value = new string[1];
            prop1.value[0] = Type;
            o1 = new object();
            o1 = prop1;
            cmisPropertyId.Items.SetValue(o1, i);
            // After this increment i points at the last slot, which receives the name entry.
            i++;

            PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisPropertyString prop2 = new PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisPropertyString();
            prop2.propertyDefinitionId = "cmis:name";
            prop2.value = new string[1];
            prop2.value[0] = FileName;
            o2 = new object();
            o2 = prop2;
            cmisPropertyId.Items.SetValue(o2, i);

            return cmisPropertyId;
        }

        /// <summary>
        /// Returns a new list containing one single-valued property for each entry of Properties
        /// whose propertyDefinitionId is a key in Values with a usable value; the input list
        /// supplies only ids and runtime types. Entries are left out if they have no matching key,
        /// a null value, an empty date string, a blank string value, or a type outside the five
        /// handled cases. So the result can be shorter than the input. Output order follows
        /// Properties, and a null Properties list throws when enumerated.
        /// </summary>
        public List<PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisProperty> ModifyProperty(List<PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisProperty> Properties, Dictionary<string, Object> Values)
        {
            int i = 0;
            List<PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisProperty> NewProperties = new List<ObjectService.cmisProperty>();

            foreach (PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisProperty sProperty in Properties)
            {
                switch (sProperty.GetType().Name)
                {
                    case "cmisPropertyBoolean":
                        if (Values != null && Values.Count > 0 && Values.ContainsKey(Convert.ToString(sProperty.propertyDefinitionId)) && Values[sProperty.propertyDefinitionId] != null)
                        {
                            ObjectService.cmisPropertyBoolean cmisProperty = new ObjectService.cmisPropertyBoolean();
                            cmisProperty.propertyDefinitionId = sProperty.propertyDefinitionId;
                            cmisProperty.value = new bool[1];
                            // A string counts as true only for "true" or "yes" in any letter case.
                            // Any other value goes through Convert.ToInt32 and is true only when
                            // it equals 1, so 2 becomes false and non-numeric text throws.
                            if (Values[sProperty.propertyDefinitionId] is string)
                            {
                                string sValue = Convert.ToString(Values[sProperty.propertyDefinitionId]).ToLower();
                                cmisProperty.value[0] = (sValue == "true" || sValue == "yes") ? true : false;
                            }
                            else
                                cmisProperty.value[0] = Convert.ToInt32(Values[sProperty.propertyDefinitionId]) == 1 ? true : false;
                            NewProperties.Add(cmisProperty);
                        }
                        break;
                    case "cmisPropertyDateTime":
                        if (Values != null && Values.Count > 0 && Values.ContainsKey(Convert.ToString(sProperty.propertyDefinitionId)) && Values[sProperty.propertyDefinitionId] != null && Values[sProperty.propertyDefinitionId].ToString().Length > 0)
                        {
                            ObjectService.cmisPropertyDateTime cmisProperty = new ObjectService.cmisPropertyDateTime();
                            cmisProperty.propertyDefinitionId = sProperty.propertyDefinitionId;
                            cmisProperty.value = new DateTime?[1];
                            DateTime tryValue;
                            // TryParse first reads the text with the current culture. Only if that
                            // fails is the exact UI-culture short date and short time pattern
                            // tried, then the same pattern again with the current culture's format
                            // data for names and separators. If that last ParseExact also fails,
                            // its exception leaves the method.
                            if (DateTime.TryParse(Convert.ToString(Values[sProperty.propertyDefinitionId]), out tryValue))
                            {
                                cmisProperty.value[0] = tryValue;
                            }
                            else
                            {
                                try
                                {
                                    cmisProperty.value[0] = DateTime.ParseExact(Convert.ToString(Values[sProperty.propertyDefinitionId]), Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern + " " + Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortTimePattern, Thread.CurrentThread.CurrentUICulture);
                                }
                                catch (Exception ex)
                                {
                                    cmisProperty.value[0] = DateTime.ParseExact(Convert.ToString(Values[sProperty.propertyDefinitionId]), Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern + " " + Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortTimePattern, Thread.CurrentThread.CurrentCulture);
                                }
                            }
                            NewProperties.Add(cmisProperty);
                        }
                        break;
                    case "cmisPropertyDecimal":
                        if (Values != null && Values.Count > 0 && Values.ContainsKey(Convert.ToString(sProperty.propertyDefinitionId)) && Values[sProperty.propertyDefinitionId] != null)
                        {
                            ObjectService.cmisPropertyDecimal cmisProperty = new ObjectService.cmisPropertyDecimal();
                            cmisProperty.propertyDefinitionId = sProperty.propertyDefinitionId;
                            cmisProperty.value = new decimal?[1];
                            // Parsed with the UI culture, so with de-DE as UI culture the text
                            // "1,5" gives 1.5; text that does not parse throws FormatException.
                            cmisProperty.value[0] = decimal.Parse(Convert.ToString(Values[sProperty.propertyDefinitionId]), Thread.CurrentThread.CurrentUICulture);
                            NewProperties.Add(cmisProperty);
                        }
                        break;
                    case "cmisPropertyInteger":
                        if (Values != null && Values.Count > 0 && Values.ContainsKey(Convert.ToString(sProperty.propertyDefinitionId)) && Values[sProperty.propertyDefinitionId] != null)
                        {
                            // Integer-type entries produce a cmisPropertyDecimal.
                            // Convert.ToDecimal reads a string argument with the current culture
                            // rather than the UI culture used for decimals above.
                            ObjectService.cmisPropertyDecimal cmisProperty = new ObjectService.cmisPropertyDecimal();
                            cmisProperty.propertyDefinitionId = sProperty.propertyDefinitionId;
                            cmisProperty.value = new decimal?[1];
                            cmisProperty.value[0] = Convert.ToDecimal(Values[sProperty.propertyDefinitionId]);
                            NewProperties.Add(cmisProperty);
                        }
                        break;
                    case "cmisPropertyString":
                        // Whitespace-only strings are skipped, but a value that is kept is stored
                        // untrimmed.
                        if (Values != null && Values.Count > 0 && Values.ContainsKey(Convert.ToString(sProperty.propertyDefinitionId)) && Values[sProperty.propertyDefinitionId] != null && !string.IsNullOrEmpty(Values[sProperty.propertyDefinitionId].ToString().Trim()))
                        {
                            ObjectService.cmisPropertyString cmisProperty = new ObjectService.cmisPropertyString();
                            cmisProperty.propertyDefinitionId = sProperty.propertyDefinitionId;
                            cmisProperty.value = new string[1];
                            cmisProperty.value[0] = Convert.ToString(Values[sProperty.propertyDefinitionId]);
                            NewProperties.Add(cmisProperty);
                        }
                        break;
                    default:
                        break;
                }
            }
            return NewProperties;
        }

        /// <summary>
        /// Does the same job as the overload above, but is driven by repository property
        /// definitions: the dictionary key is each definition's id, and the branch is chosen from
        /// the definition type's name. The date-time branch accepts more formats. A date that no
        /// format accepts leaves that property out instead of throwing, while the decimal and
        /// integer branches still throw on bad text.
        /// </summary>
        public List<PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisProperty> ModifyProperty(List<PrireNor.ContentManager.CMIS.CMIS10.RepositoryService.cmisPropertyDefinitionType> Properties, Dictionary<string, Object> Values)
        {
            int i = 0;
            List<PrireNor.ContentManager.CMIS.CMIS10.ObjectService.cmisProperty> NewProperties = new List<ObjectService.cmisProperty>();

            foreach (PrireNor.ContentManager.CMIS.CMIS10.RepositoryService.cmisPropertyDefinitionType sProperty in Properties)
            {
                switch (sProperty.GetType().Name)
                {
                    case "cmisPropertyBooleanDefinitionType":
                        if (Values != null && Values.Count > 0 && Values.ContainsKey(Convert.ToString(sProperty.id)) && Values[sProperty.id] != null)
                        {
                            ObjectService.cmisPropertyBoolean cmisProperty = new ObjectService.cmisPropertyBoolean();
                            cmisProperty.propertyDefinitionId = sProperty.id;
                            cmisProperty.value = new bool[1];
                            if (Values[sProperty.id] is string)
                            {
                                string sValue = Convert.ToString(Values[sProperty.id]).ToLower();
                                cmisProperty.value[0] = (sValue == "true" || sValue == "yes") ? true : false;
                            }
                            else
                                cmisProperty.value[0] = Convert.ToInt32(Values[sProperty.id]) == 1 ? true : false;
                            NewProperties.Add(cmisProperty);
                        }
                        break;
                    case "cmisPropertyDateTimeDefinitionType":
                        if (Values != null && Values.Count > 0 && Values.ContainsKey(Convert.ToString(sProperty.id)) && Values[sProperty.id] != null && Values[sProperty.id].ToString().Length > 0)
                        {
                            ObjectService.cmisPropertyDateTime cmisProperty = new ObjectService.cmisPropertyDateTime();
                            cmisProperty.propertyDefinitionId = sProperty.id;
                            cmisProperty.value = new DateTime?[1];
                            // A DateTime value is stored directly. Other values are turned into
                            // text and tried in turn: TryParse with the UI culture, then
                            // DateTimeDefinitions.jsonDateTimeFormat with invariant culture, then
                            // the UI culture's short date and time pattern. After that come the
                            // current culture's own pattern and finally every neutral culture's
                            // pattern at once.
                            if (Values[sProperty.id] is DateTime)
                            {
                                cmisProperty.value[0] = Convert.ToDateTime(Values[sProperty.id]);
                            }
                            else
                            {
                                DateTime tryValue;
                                if (DateTime.TryParse(Convert.ToString(Values[sProperty.id]), Thread.CurrentThread.CurrentUICulture, System.Globalization.DateTimeStyles.None, out tryValue))
                                {
                                    cmisProperty.value[0] = tryValue;
                                }
                                else
                                {
                                    //Try to get it using JSON Format
                                    String dateTimeString = Convert.ToString(Values[sProperty.id]);
                                    try
                                    {
                                        string format = DateTimeDefinitions.jsonDateTimeFormat;
                                        cmisProperty.value[0] = DateTime.ParseExact(dateTimeString, format, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                                    }
                                    catch
                                    {
                                        //Try to get it using CurrentUICulture Format
                                        try
                                        {
                                            cmisProperty.value[0] = DateTime.ParseExact(dateTimeString, Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern + " " + Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortTimePattern, Thread.CurrentThread.CurrentUICulture);
                                        }
                                        catch (Exception ex)
                                        {
                                            //Try to get it using CurrentThread Culture Format
                                            try
                                            {
                                                cmisProperty.value[0] = DateTime.ParseExact(dateTimeString, Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern, Thread.CurrentThread.CurrentCulture);
                                            }
                                            catch
                                            {
                                                //Try to get it using other culture
                                                CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures);
                                                DateTime dt;
                                                string[] paramsDate = new string[cultures.Length];
                                                int cont = 0;
                                                foreach (CultureInfo ci in cultures)
                                                {
                                                    paramsDate[cont] = ci.DateTimeFormat.ShortDatePattern + " " + ci.DateTimeFormat.ShortTimePattern;
                                                    cont++;
                                                }
                                                if (DateTime.TryParseExact(dateTimeString, paramsDate,
                                                       Thread.CurrentThread.CurrentUICulture,
                                                       System.Globalization.DateTimeStyles.AssumeLocal, out dt))
                                                {
                                                    cmisProperty.value[0] = dt;
                                                }
                                                else
                                                {
                                                    //Discard the other result since we do not have the Format 
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Reached only when one of the parses succeeded; the continue in the
                            // last fallback jumps past this Add to the next definition.
                            NewProperties.Add(cmisProperty);
                        }
                        break;
                    case "cmisPropertyDecimalDefinitionType":
                        if (Values != null && Values.Count > 0 && Values.ContainsKey(Convert.ToString(sProperty.id)) && Values[sProperty.id] != null)
                        {
                            ObjectService.cmisPropertyDecimal cmisProperty = new ObjectService.cmisPropertyDecimal();
                            cmisProperty.propertyDefinitionId = sProperty.id;
                            cmisProperty.value = new decimal?[1];
                            // Same UI-culture decimal parsing as the object-property overload;
                            // unparsable text throws here and is not dropped like an unreadable
                            // date.
                            cmisProperty.value[0] = decimal.Parse(Convert.ToString(Values[sProperty.id]), Thread.CurrentThread.CurrentUICulture);
                            NewProperties.Add(cmisProperty);
                        }
                        break;
                    case "cmisPropertyIntegerDefinitionType":
                        if (Values != null && Values.Count > 0 && Values.ContainsKey(Convert.ToString(sProperty.id)) && Values[sProperty.id] != null)
                        {
                            ObjectService.cmisPropertyDecimal cmisProperty = new ObjectService.cmisPropertyDecimal();
                            cmisProperty.propertyDefinitionId = sProperty.id;
                            cmisProperty.value = new decimal?[1];
                            // Integer definitions also yield a cmisPropertyDecimal, and
                            // Convert.ToDecimal reads string input with the current culture.
                            cmisProperty.value[0] = Convert.ToDecimal(Values[sProperty.id]);
                            NewProperties.Add(cmisProperty);
                        }
                        break;
                    case "cmisPropertyStringDefinitionType":
                        // Whitespace-only values are skipped, and a kept value is stored exactly
                        // as Convert.ToString returns it, without trimming.
                        if (Values != null && Values.Count > 0 && Values.ContainsKey(Convert.ToString(sProperty.id)) && Values[sProperty.id] != null && !string.IsNullOrEmpty(Values[sProperty.id].ToString().Trim()))
                        {
                            ObjectService.cmisPropertyString cmisProperty = new ObjectService.cmisPropertyString();
                            cmisProperty.propertyDefinitionId = sProperty.id;
                            cmisProperty.value = new string[1];
                            cmisProperty.value[0] = Convert.ToString(Values[sProperty.id]);
                            NewProperties.Add(cmisProperty);
                        }
                        break;
                    default:
                        break;
                }
            }
            return NewProperties;
        }
        #endregion
    }

}
