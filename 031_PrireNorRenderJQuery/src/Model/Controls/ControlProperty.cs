/*
 * Holds one named, typed property of a control: its definition text, its runtime value, whether it
 * is async, an override context and its parameter values keyed by name. It can be built from a
 * definition, from explicit values, or by deserialization, and it writes itself with custom
 * ISerializable handling that stores a JSONObject value as text. The parent control reference is
 * set only by the constructors and by Clone(parent).
 */
using System;
using System.Collections.Generic;
using PrireNor.Defs.Validations;
using PrireNor.Render.JQuery.Metadata;
using Prirenor.UtilCommon.JSON;

namespace PrireNor.Render.JQuery.Model.Controls
{
    [Serializable]
    public class ControlProperty : System.Runtime.Serialization.ISerializable, ICloneable
    {
        #region Fields

        /// <summary>
        /// Type, name and parameter values have no public setters; only Definition and Value change
        /// after construction.
        /// </summary>
        MetadataPropertyType _type;
        String _name;
        String _definition;
        Dictionary<string, ParameterValue> _parameterValues = new Dictionary<string, ParameterValue>();
        Boolean _asynch;
        string _overrideContext;
        object _value = null;
        /// <summary>
        /// Not written by GetObjectData, so a deserialized property has a null Parent.
        /// </summary>
        BasicControl _parentControl;

        #endregion

        #region Internal properties

        internal IReadOnlyDictionary<string, ParameterValue> ParameterValues
        {
            get { return _parameterValues; }
        }

        internal BasicControl Parent
        {
            get
            {
                return _parentControl;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Property type
        /// </summary>
        public MetadataPropertyType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Property Name
        /// </summary>
        public String Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Property Definition
        /// </summary>
        public String Definition
        {
            get { return _definition; }
            set
            {
                _definition = value;
            }
        }

        /// <summary>
        /// Property Value
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Determines if the property is asynchronic
        /// </summary>
        public bool IsAsynch
        {
            get { return _asynch; }
        }

        /// <summary>
        /// Override context
        /// </summary>
        public string OverrideContext { get { return _overrideContext; } }

        #endregion

        #region Constructor

        // New Control Properties
        public ControlProperty(BasicControl parent, String name, MetadataPropertyType type, String definition)
        {
            _parentControl = parent;
            _name = name;
            _type = type;
            _definition = definition;
        }

        // New Control Properties
        public ControlProperty(BasicControl parent, String name, MetadataPropertyType type, String definition, bool asynch)
        {
            _parentControl = parent;
            _name = name;
            _type = type;
            _definition = definition;
            _asynch = asynch;
        }

        internal ControlProperty(BasicControl parent, ControlPropertyDefinition definition)
        {
            _parentControl = parent;
            _name = definition.Name;
            string type = definition.Type;
            // The type string is parsed by MetadataUtil.ParsePropertyType.
            _type = MetadataUtil.ParsePropertyType(type);
            _definition = definition.MetaValue;
            _overrideContext = definition.OverrideContext;
            // Async is true only when it equals "TRUE" in any letter case; "true" gives true,
            // while "yes" or null gives false.
            if (definition.Async != null)
                _asynch = (string.Compare(definition.Async, "TRUE", true) == 0);
            else
                _asynch = false;

            // Each parameter value is keyed by its definition's name, so a duplicate parameter
            // name makes the dictionary Add throw.
            foreach (Parameter parameterDefinition in definition.Parameters)
            {
                ParameterValue parameterValue = new ParameterValue(parameterDefinition);
                AddParameterValue(parameterValue.ParameterDefinition.Name, parameterValue);
            }
        }

        /// <summary>
        /// Deserialize BasicControl
        /// </summary>      
        public ControlProperty(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            _asynch = (bool)info.GetBoolean("_asynch");
            _definition = (string)info.GetString("_definition");
            _name = (string)info.GetString("_name");
            _overrideContext = (string)info.GetString("_overrideContext");
            _parameterValues = info.GetValue("_parameterValues", typeof(Dictionary<string, ParameterValue>)) as Dictionary<string, ParameterValue>; ;
            _type = (MetadataPropertyType)info.GetValue("_type", typeof(MetadataPropertyType));
            // The flag from GetObjectData tells which form _value was saved in; a JSONObject is
            // rebuilt by parsing its saved text.
            if (info.GetBoolean("isJSONObject"))
            {
                _value = new JSONObject((string)info.GetString("_value"));                
            }else
            {
                _value = (object)info.GetValue("_value", typeof(object));              
            }
        }

        /// <summary>
        /// Serialize BasicControl
        /// </summary>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("_asynch", _asynch);
            info.AddValue("_definition", _definition);
            info.AddValue("_name", _name);
            info.AddValue("_parameterValues", _parameterValues);
            info.AddValue("_type", _type);
            info.AddValue("_overrideContext", _overrideContext);
            // A JSONObject is saved as its string form plus isJSONObject=true. Any other value is
            // written as is, so it must itself be serializable by the formatter in use.
            if (_value is JSONObject)
            {
                info.AddValue("_value", _value.ToString());
                info.AddValue("isJSONObject", true);
            }
            else
            {
                info.AddValue("_value", _value);
                info.AddValue("isJSONObject", false);
            }
        }

        #endregion

        #region Private/Internal/And others methods

        internal void AddParameterValue(string name, ParameterValue parameterValue)
        {
            _parameterValues.Add(name, parameterValue);
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // The parameterless clone has no parent; BasicControl.Clone uses the overload to
            // attach copies to the new control.
            return Clone(null);
        }

        internal ControlProperty Clone(BasicControl parent)
        {
            var property = this.MemberwiseClone() as ControlProperty;
            property._parentControl = parent;
            // Values are not carried over, so a cloned property starts empty even when the
            // original had a value.
            property.Value = null;
            property._parameterValues = new Dictionary<string, ParameterValue>();
            foreach (var pv in ParameterValues)
            {
                // Parameter values are cloned one by one and re-keyed by their definition names,
                // so the copy owns its own dictionary and entries.
                var newPv = pv.Value.Clone() as ParameterValue;
                property.AddParameterValue(newPv.ParameterDefinition.Name, newPv);
            }
            return property;
        }

        #endregion ICloneable Members
    }
}
