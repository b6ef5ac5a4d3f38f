namespace PrireNor.Cache
{
    /// <summary>
    /// An interface to provide a way to comunicate with all item entries when a notification is raised.
    /// </summary>
    public interface ICacheItemExpiration
    {
        object ExpirationKey
        {
            get;
        }

        /// <summary>
        /// Returns true once this expiration considers its item out of date.
        /// </summary>
        bool HasExpired();
        /// <summary>
        /// Raises the Change event for listeners of this expiration.
        /// </summary>
        void Notify();
        void Key(string keyVal);

        event ItemDependencyChangeEventHandler Change;
    }
}
