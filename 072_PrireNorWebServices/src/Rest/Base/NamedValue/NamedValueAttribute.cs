using System;

namespace PrireNor.Web.Services.Rest.Base.NamedValue
{
    /// <summary>
    /// Gives an enum member the name it has on the wire (the string clients send and receive).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class NamedValueAttribute : Attribute
    {
        /// <summary>
        /// Creates the attribute with the wire name of the member.
        /// </summary>
        public NamedValueAttribute(string value)
        {
            Value = value;
        }

        /// <summary>
        /// The wire name of the member.
        /// </summary>
        public string Value { get; }
    }
}
