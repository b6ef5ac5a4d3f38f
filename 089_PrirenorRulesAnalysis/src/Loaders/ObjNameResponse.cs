using System;

namespace Prirenor.RulesAnalysis.Loaders
{
    /// <summary>
    /// Response information from a ObjNameRequest
    /// </summary>
    public class ObjNameResponse
    {
        /// <summary>
        /// Gets the name of the object.
        /// </summary>
        /// <value>
        /// The name of the object.
        /// </value>
        public string Name { get; private set; }
        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        /// <value>
        /// The type of the object.
        /// </value>
        public int ObjType { get; private set; }
        /// <summary>
        /// Gets the identifier of the object.
        /// </summary>
        /// <value>
        /// The identifier of the object.
        /// </value>
        public Guid ObjId { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjNameResponse" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="objType">Type of the object.</param>
        public ObjNameResponse(string name, int objType)
        {
            // With this constructor ObjId stays Guid.Empty.
            Name = name;
            ObjType = objType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjNameResponse" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="objType">Type of the object.</param>
        /// <param name="objId">The object identifier.</param>
        public ObjNameResponse(string name, int objType, Guid objId)
        {
            Name = name;
            ObjType = objType;
            ObjId = objId;
        }
    }
}
