/*
 * Holds one named property of a control: its type, the raw definition text from the xml, an
 * asynchronous flag, and a value filled in later by a processor. toJSONValue turns that value into
 * something the JSON writer can hold.
 */
using System.Collections.Generic;

using Prirenor.UtilCommon.JSON;

namespace PrireNor.Render.Old.Metadata
{
    public class ControlProperty
    {

        private ControlPropertyType _type;
        private string _name;
        private string _definition;
        private object _value;
        private bool _asynch;
               

        public ControlProperty(ControlPropertyType type, string name, string definition)
        {

            _type = type;
            _name = name;
            this._definition = definition;
        }

        public bool Asynch
        {
            get { return _asynch; }
            set { _asynch = value; }
        }

        public ControlPropertyType Type
        {
            get { return _type; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Definition
        {
            get { return _definition; }
        }

        public object Value
        {
            get { return _value; }
            set { this._value = value; }
        }

        public object toJSONValue()
        {
            object o = null;
            
            // Non-list values are returned unchanged. A list value must be a List<ListItemData>,
            // and each item becomes one JSON object in an array. A list property whose value is
            // still null yields null.
            if (Type != ControlPropertyType.LIST)
            {
                o = Value;
            }
            else if (Value != null)
            {
                JSONArray array = new JSONArray();
                foreach (ListItemData iData in (List<ListItemData>)Value)
                {
                    array.put(iData.toJSONObject());
                }
                o = array;
            }

            return o;
        }
    }
}
