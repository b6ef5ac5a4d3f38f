using System;

namespace Prirenor.MD.Deployment.Advise
{
    /// <summary>
    /// Specifies the advise types
    /// </summary>
    [Serializable]
    public enum EAdviseType : int
    {
        /// <summary>
        /// No explicit values, so these run 0, 1 and 2 and are not flags.
        /// </summary>
        Information,
        Warning,
        Error
    }

    /// <summary>
    /// Specifies where will be shown the advise
    /// </summary>    
    [Serializable]
    public enum EAdviseShowIn : int
    {
        /// <summary>
        /// All is a separate value and not a combination of the other two, so check for it
        /// explicitly.
        /// </summary>
        InfoToAction,
        Deployment,
        All
    }
}
