namespace Prirenor.Cloud.Catalog.Common
{
    using System;

    /// <summary>
    /// CatalogReference
    /// </summary>
    public class CatalogReference
    {  
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogReference"/> class.
        /// </summary>
        /// <param name="guidPointer">The GUID pointer.</param>
        /// <param name="guidRef">The GUID reference.</param>
        /// <param name="guidTarget">The GUID target.</param>
        public CatalogReference(Guid guidPointer, Guid guidRef, Guid guidTarget) {
            // Only the three GUIDs are set here. ObjName stays null until a caller assigns it.
            this.Pointer = guidPointer;
            // ObjectRef and ObjectTarget are stored as given; nothing checks that they differ from
            // Pointer or from Guid.Empty.
            this.ObjectRef = guidRef;
            this.ObjectTarget = guidTarget;
        }

        /// <summary>
        /// Gets or sets the GUID reference.
        /// </summary>
        /// <value>
        /// The GUID reference.
        /// </value>
        public Guid Pointer { get; set; }

        /// <summary>
        /// Gets or sets the GUID object.
        /// </summary>
        /// <value>
        /// The GUID object.
        /// </value>
        public Guid ObjectRef { get; set; }

        /// <summary>
        /// Gets or sets the GUID target.
        /// </summary>
        /// <value>
        /// The GUID target.
        /// </value>
        public Guid ObjectTarget { get; set; }

        /// <summary>
        /// Gets or sets the name of the object.
        /// </summary>
        /// <value>
        /// The name of the object.
        /// </value>
        public string ObjName { get; set; }
    }
}
