namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Identifies one record by its entity class name and long primary key. Both values have
    /// setters, so an action can point at a different record after it is created.
    /// </summary>
    public interface EntityAction
    {

        /// <summary>
        /// Gets the name of the Entity class.
        /// </summary>
        /// <returns></returns>
        string getEntityClassName();

        /// <summary>
        /// Gets the entity primary key.
        /// </summary>
        /// <returns></returns>
        long getEntityPrimaryKey();

        /// <summary>
        /// Sets the name of the Entity class.
        /// </summary>
        /// <param name="entityClassName">class name of the Entity</param>
        void setEntityClassName(string entityClassName);

        /// <summary>
        /// Sets the entity primary key.
        /// </summary>
        /// <param name="entityPrimaryKey">primary key of the Entity</param>
        void setEntityPrimaryKey(long entityPrimaryKey);
    }
}
