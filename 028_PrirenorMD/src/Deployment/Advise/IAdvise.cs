namespace Prirenor.MD.Deployment.Advise
{
    /// <summary>
    /// One deployment advice entry that is shown to the user.
    /// </summary>
    public interface IAdvise
    {
        /// <summary>
        /// Id del origen del advise
        /// </summary>
        string Id
        {
            // Holds the id of the origin as a string, not a Guid.
            get;
            set;
        }

        /// <summary>
        /// Nombre del advise
        /// </summary>
        string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Descripción del advise
        /// </summary>
        string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Tipo de advise
        /// </summary>
        EAdviseType AdviseType
        {
            // Has no setter, so the type is fixed by each implementation.
            get;
        }

        /// <summary>
        /// Indica donde debe mostrarse el advise.
        /// </summary>
        EAdviseShowIn AdviseShowIn
        {
            // This can be changed after creation, unlike AdviseType.
            get;
            set;
        }        
    }
}
