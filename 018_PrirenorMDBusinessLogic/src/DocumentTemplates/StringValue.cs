/*
 * Wraps a non-null string as a template value. The assigned formatter is applied on every read of
 * Value, the stored string itself never changes, and Type is always typeof(string).
 */
using System;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    public class StringValue : IValue
    {
        private IValueFormater _formater;
        private string _value;
        private Type _type = typeof(string);

        public StringValue(string value)
        {
            if (value == null)
                throw new System.ArgumentNullException("value");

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
                if (_formater != null)
                    return _formater.Format(_value);
                else
                    return _value;
            }
            set
            {
                // Null is rejected here as well as in the constructor, so _value is never null. A
                // non-string object makes the cast throw InvalidCastException.
                if (value == null)
                    throw new System.ArgumentNullException();

                _value = (string)value;
            }
        }

        public Type Type
        {
            get { return _type; }
        }

        #endregion

    }
}
