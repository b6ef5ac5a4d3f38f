#region Using

using System.Threading.Tasks;

#endregion

namespace Prirenor.Interfaces.Multilanguage
{
    /// <summary>
    /// Localizable  metadata subtypes
    /// </summary>
    public enum LocalizableMetadataSubType
    {
        /// <summary>
        /// Area localizable type
        /// </summary> 
        Area,

        /// <summary>
        /// Location localizable type
        /// </summary>
        Location,

        /// <summary>
        /// Position localizable type
        /// </summary>
        Position,

        /// <summary>
        /// Role localizable type
        /// </summary>
        Role,

        /// <summary>
        /// Skill localizable type
        /// </summary>
        Skill, 

        /// <summary>
        /// Transition localizable type
        /// </summary>
        Transition,

        /// <summary>
        /// Task type
        /// </summary>
        Task
    }
}
