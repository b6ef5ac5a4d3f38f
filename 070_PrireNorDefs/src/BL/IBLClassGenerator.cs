namespace PrireNor.Defs.BL
{
    /// <summary>
    /// Interface to define class methods
    /// </summary>
    public interface IBLClassGenerator
    {
        #region Methods

        /// <summary>
        /// Refresh classes in mky or any other external entity system
        /// </summary>
        void refreshClasses();
        #endregion
    }
}
