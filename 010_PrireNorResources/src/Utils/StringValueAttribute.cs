using System;

namespace PrireNor.Utils.Description
{
    /// <summary>
    /// Gives an enum member a text of its own (for example the resource key of its label).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public StringValueAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }
}
