/*
 * Pairs a validation Parameter definition with a runtime value and controls how that pair is
 * serialized and cloned. GetObjectData writes a flag saying whether the value is a
 * Microsoft.JScript.ConcatString and stores such a value as a plain string. The deserialization
 * constructor reads that flag to choose how to restore the value.
 */
using System;
using PrireNor.Defs.Validations;
using System.Runtime.Serialization;

namespace PrireNor.Render.JQuery.Model.Controls
{
    /// <summary>
	/// Holds the parameter that defined a validation
	/// </summary>
    [Serializable]
    public class  ParameterValue : ISerializable, ICloneable
    {
        private object _value;
        private Parameter _parameterDefinition;

        public ParameterValue(Parameter definition)
        {
            _parameterDefinition = definition;
        }

        public Parameter ParameterDefinition
        {
            get
            {
                return _parameterDefinition;
            }
        }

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


		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// A ConcatString is detected by its type's full name and stored through ToString, so
			// after deserialization it comes back as a System.String rather than its original
			// type.
			if (_value != null && _value.GetType().FullName.Equals("Microsoft.JScript.ConcatString"))
			{
				info.AddValue("isConcatString", true);
				info.AddValue("_value", _value.ToString());
			}
		else
			{
				info.AddValue("isConcatString", false);
				info.AddValue("_value", _value);
			}
            info.AddValue("_parameterDefinition", _parameterDefinition);
		}
		public ParameterValue(SerializationInfo info, StreamingContext context)
		{
			if (info.GetBoolean("isConcatString"))
			{
				_value = info.GetString("_value");
			}
		else
			{
				_value = info.GetValue("_value", typeof (Object));
			}
            this._parameterDefinition = info.GetValue("_parameterDefinition", typeof(Parameter)) as Parameter;
		}
        /// <summary>
        /// MemberwiseClone keeps the same Parameter definition reference, but the clone starts with
        /// a null Value.
        /// </summary>
        public object Clone()
        {
            var result = MemberwiseClone() as ParameterValue;
            result.Value = null;
            return result;
        }

    }
}
