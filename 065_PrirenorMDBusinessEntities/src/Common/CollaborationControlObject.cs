using System;

namespace Prirenor.MD.BusinessEntities.Common
{
    /// <summary>
    /// Control Object for store the Json for every documents
    /// </summary>

    [Serializable]
    public class CollaborationControlObject : MetadataObject
    {
        /// <summary>
        /// Parameterless constructor generates a fresh Guid and leaves the name empty.
        /// </summary>
        public CollaborationControlObject() : base(Guid.NewGuid(), string.Empty)
        {
            Initialize();
            // Json starts as an empty string rather than null.
            Json = "";
        }

        public CollaborationControlObject(Guid id, string name) : base(id, name)
        {
            Initialize();
            Json = ""; ;
        }

        #region Properties

        private void Initialize()
        {
            // Called from both constructors, so a control object is never deployed along with its
            // parent.
            this.DeployOnParent = false;
        }

        /// <summary>
        /// Define the control object in Catalog
        /// </summary>
        public override global::Prirenor.Catalog.Objects Type
        {
            // Every instance reports the same catalog type.
            get { return global::Prirenor.Catalog.Objects.Collaboration; }
        }

        public String Json { get; set; }

        #endregion Properties

    }
}
