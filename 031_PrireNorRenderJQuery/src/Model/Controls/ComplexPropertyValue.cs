/*
 * Holds a named set of values for one composite property in a string-keyed dictionary that callers
 * read directly through PropertyValues.
 */
using System;
using System.Collections.Generic;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model.Controls
{
    [Serializable]
    public class ComplexPropertyValue
    {
        private Dictionary<string, object> _propertyValues = new Dictionary<string, object>();
        static RenderTrace _log = new RenderTrace(typeof(ComplexPropertyValue));
      
        #region Public Methods

        public Dictionary<string, object> PropertyValues
        {
            get { return _propertyValues; }
        }

        public void AddProperty(string name, object value)
        {
            _log.LogParameters("AddProperty", name, value);
            // Dictionary.Add throws ArgumentException if the name was already added.
            _propertyValues.Add(name, value);
        }

        #endregion
    }
}
