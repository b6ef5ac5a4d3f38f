namespace Prirenor.Interfaces.PrirenorHelp
{
    /// <summary>
    /// Class that aggregates a set of types representing experiences
    /// </summary>
    public class ProjectType
    {
        /// <summary>
        /// NONE is the default value, 0, so an unset field reads as NONE.
        /// </summary>
        public enum ProjectTypeEnum
        {
            NONE,
            NET,
            JEE
        }
    }
}
