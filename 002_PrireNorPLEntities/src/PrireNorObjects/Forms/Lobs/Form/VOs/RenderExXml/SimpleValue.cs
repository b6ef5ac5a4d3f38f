/*
 * Wraps a boolean, text, date-time or integer value as an IRenderExValue. Each constructor records
 * the matching ERenderExValueType, so the type is fixed when the object is built and has no
 * setter.
 */
using System;


namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderExXml
{
    /// <summary>
    /// Represents a simple value for a render extended
    /// </summary>
    public class SimpleValue : IRenderExValue
    {
        private ERenderExValueType _type;

        /// <summary>
        /// Stored as object, so bool, DateTime and int values are boxed.
        /// </summary>
        private object _value;

        /// <summary>
        /// Constructor
        /// </summary>
        public SimpleValue(bool value)
        {
            this._type = ERenderExValueType.Boolean;
            this._value = value;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SimpleValue(string value)
        {
            this._type = ERenderExValueType.Text;
            this._value = value;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SimpleValue(DateTime value)
        {
            this._type = ERenderExValueType.DateTime;
            this._value = value;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SimpleValue(int value)
        {
            this._type = ERenderExValueType.Number;
            this._value = value;
        }

        #region IRenderExValue Members

        public ERenderExValueType Type
        {
            get { return _type; }
        }

        public string Value
        {
            // Uses the value's own ToString, so numbers and dates follow the current culture, and
            // a SimpleValue built from a null string throws here.
            get { return _value.ToString(); }
        }
        #endregion
    }
}
