/*
 * Holds a byte array as a template value. Reading Value passes the array through the assigned
 * formatter when both exist, and otherwise returns the raw array.
 */
using System;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    public class ByteValue : IValue
    {
        private byte[] _value;
        private IValueFormater _formater;
        private Type _type = typeof(Byte[]);

        public ByteValue(Byte[] value)
        {
            this.Value = value;
        }

        #region Implementation miembros de IValue

        public IValueFormater Formater
        {
            get { return _formater; }
            set { _formater = value; }
        }

        public object Value
        {
            get
            {
                if (_formater != null && _value != null)
                    return _formater.Format(_value);
                else
                    return _value;
            }
            set
            {
                // A null assignment is ignored, so the previous array stays; new ByteValue(null)
                // leaves Value returning null.
                if (value != null)
                    _value = (Byte[])value;
            }
        }

        public Type Type
        {
            get { return _type; }
        }

        #endregion
    }
}
