using System;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities
{
    /// <summary>
    /// Model information.
    /// </summary>
    [XmlRootAttribute(ElementName = "PrireNorModelInfo")]
    public class ModelInfo : ICopiable, ICloneable
    {
        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public ModelInfo()
        {
            // New models get these version values and the current local time; XML deserialization
            // runs this constructor too, so attributes missing from a file keep these values.
            this.CreationVersion = "2.5.1.1";
            // This gives 3.
            this.FilePersistenceVersion = Convert.ToInt32("3");
            this.ModifiedVersion = "2.5.1.1";
            this.ModifiedDate = DateTime.Now;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="prototype">Model information prototype</param>
        public ModelInfo(ModelInfo prototype)
        {
            // If the prototype is null, nothing is copied and every property keeps its type
            // default.
            CopyFrom(prototype);
        }

        #endregion

        #region Public properties
        /// <summary>
        /// File creator version.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "CreationVersion")]
        public String CreationVersion { get; set; }

        /// <summary>
        /// File persistence model version.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "FilePersistenceVersion")]
        public Int32 FilePersistenceVersion { get; set; }

        /// <summary>
        /// Last file modifier version.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "ModifiedVersion")]
        public String ModifiedVersion { get; set; }

        /// <summary>
        /// Last modified date.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "ModifiedDate")]
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Whether it's in a collaboration configuration.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "IsInCollaboration")]
        public Boolean IsInCollaboration { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Copies the object info from other object.
        /// </summary>
        /// <param name="obj">Object to be copied</param>
        public void CopyFrom(Object obj)
        {
            // A null or non-ModelInfo argument is ignored without an error.
            var prototype = obj as ModelInfo;

            if (prototype != null)
            {
                // Every field is a string, a value type or a DateTime, so the copy shares no
                // changing state with the prototype.
                this.CreationVersion = prototype.CreationVersion;
                this.FilePersistenceVersion = prototype.FilePersistenceVersion;
                this.ModifiedVersion = prototype.ModifiedVersion;
                this.ModifiedDate = prototype.ModifiedDate;
                this.IsInCollaboration = prototype.IsInCollaboration;
            }
        }

        #endregion

        #region ICloneable implementation

        /// <summary>
        /// Creates a new Model Information object that is a copy of the current instance.
        /// </summary>
        /// <returns>The new copy.</returns>
        public object Clone()
        {
            // A field-by-field copy made through the copy constructor.
            return new ModelInfo(this);
        }

        #endregion
    }
}
