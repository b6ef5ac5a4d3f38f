/*
 * Lists fifteen folder kinds, each with an explicit integer value from 0 through 14.
 */
namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    public enum ModelerSpecialFolder
    {
        /// <summary>
        /// The numbers are fixed explicitly, so reordering the members keeps each value unchanged.
        /// </summary>
        Actions = 0,
        Attachments = 1,
        Artifacts = 2,
        CustomArtifactImages = 3,
        DefaultUser = 4,
        Diagram = 5,
        Documentation = 6,
        HeaderFooterImages = 7,
        ImageArtifactImages = 8,
        Notifications = 9,
        Participants = 10,
        TempModelFiles = 11,
        Thumbnails = 12,
        Users = 13,
        Categories = 14
    }
}
