using System;

namespace Prirenor.Metadata.Entities
{
    /// <summary>
    /// The forms an entity uses to add, edit and display its records.
    /// </summary>
    public class Form
    {
        public Guid? AddForm { get; set; }

        public Guid? EditForm { get; set; }

        public Guid? DisplayForm { get; set; }
    }
}
