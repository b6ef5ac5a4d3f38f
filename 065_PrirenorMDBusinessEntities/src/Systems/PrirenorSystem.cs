using Prirenor.Catalog;

namespace Prirenor.MD.BusinessEntities.Systems
{
    /// <summary>
    /// Both constructors go through the (id, name) base, so DeployOnParent stays at its default of
    /// false.
    /// </summary>
    [System.Serializable]
    public class PrirenorSystem : MetadataObject
    {
        /// <summary>
        /// Default construtor
        /// </summary>
        public PrirenorSystem()
            : base(System.Guid.NewGuid(), string.Empty)
        {
        }

        /// <summary>
        /// Constructor, requires parameters to initialize all class properties.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="displayName"></param>
        /// <param name="description"></param>
        public PrirenorSystem(System.Guid id, string name, string displayName, string description)
            : base(id, name)
        {
            // DisplayName and Description are copied as given; null is allowed.
            DisplayName = displayName;
            Description = description;
        }

        public override Objects Type
        {
            // Does not override OverrideStyle, so it stays NotSupported.
            get { return Objects.System; }
        }

        public string DisplayName { get; set; }

        public string Description { get; set; }        
        
        /// <summary>
        /// Defaults to false and is not set by either constructor.
        /// </summary>
        public bool EnableInterfaces { get; set; }
    }
}
