using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using Prirenor.Interfaces.BusinessKey.Model;
using Prirenor.MD.BusinessEntities.Entities;

namespace Prirenor.MD.BusinessEntities.Policies
{
    /// <summary>
    /// Value for a rule: a vocabulary definition, a literal element or a nested function, with its
    /// data type.
    /// </summary>
    public class Argument
    {
        public Definition Definition { get; set; }
        public Element Element { get; set; }
        public Function Function { get; set; }
        public EDataType DataType { get; set; }

        /// <summary>
        /// The display name is here to work around a bad design choice in the Decision Table parsing algorithm
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Indicates whether the Definition/Element that contains this arguments has use as a business key on it type.
        /// </summary>
        public bool? IsBusinessKey { get; set; }
    }
}
