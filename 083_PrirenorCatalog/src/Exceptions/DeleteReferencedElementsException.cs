/*
 * An exception that holds a list of Guid references; the first three constructors start it as an
 * empty list. For runtime serialization, GetObjectData stores the list as a JSON string under the
 * key "References" and the serialization constructor reads it back, so both must use the same key.
 * XmlIgnore keeps the list out of XML serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Prirenor.Catalog.Exceptions
{
    [Serializable]
    public class DeleteReferencedElementsException : ApplicationException
    {
        public DeleteReferencedElementsException() : base()
        {
            this.References = new List<Guid>();
        }

        public DeleteReferencedElementsException(string message) : base(message)
        {
            this.References = new List<Guid>();
        }

        public DeleteReferencedElementsException(string message, Exception innerException) : base(message, innerException)
        {
            this.References = new List<Guid>();
        }

        public DeleteReferencedElementsException(SerializationInfo info, StreamingContext streamingContext) : base(info, streamingContext)
        {
            // A list that was null when stored comes back as JSON null, so References is null
            // again.
            var references = info.GetString("References");
            this.References = JsonConvert.DeserializeObject<List<Guid>>(references);
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("References", JsonConvert.SerializeObject(this.References));
            base.GetObjectData(info, context);
        }

        [XmlIgnore]
        public List<Guid> References { get; set; }
    }
}
