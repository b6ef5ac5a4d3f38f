using System;
using Prirenor.Metadata.Entities.Enum;

namespace Prirenor.Metadata.Entities
{
    /// <summary>
    /// An entity's creation mode: its type and the Guid it points at.
    /// </summary>
    public class CreationMode
    {
        public CreationModeType Type { get; set; }

        public Guid Value { get; set; }
    }
}
