/*
 * Serializable response carrying one value plus, for property updates, the control property the
 * value came from. Builders create it first and then set Value to a string, a wrapper or a value
 * object.
 */
using System;
using PrireNor.Render.JQuery.Model.Controls;

namespace PrireNor.Render.JQuery.Model.Response
{
    [Serializable]
    class ResponseValueInfo : AbstractResponseInfo
    {

        #region Properties
        private ControlProperty controlProperty;
        public ControlProperty ControlProperty
        {
            get { return controlProperty; }
            set { controlProperty = value; }
        }

        private object _value;
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }
        #endregion
    }
}
