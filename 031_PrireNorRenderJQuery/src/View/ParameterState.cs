/*
 * Serializable name and value pair bound to the control identified by ControlGuid.
 * PageCache.GetParameter matches on both Name and ControlGuid, so equal names on different
 * controls never collide. The parameterless constructor leaves all three fields null.
 */
namespace PrireNor.Render.JQuery.View
{
    using System;
    [Serializable]
    public class ParameterState
    {
        string _name;
        object _value;
        string _controlGuid;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string ControlGuid
        {
            get { return _controlGuid; }
            set { _controlGuid = value; }
        }

        public ParameterState()
        {
        }

        public ParameterState(string name, object value, string controlGuid)
        {
            Name = name;
            Value = value;
            ControlGuid = controlGuid;
        }
    }
}
