namespace Prirenor.DA
{
    /// <summary>
    /// Represents the generic adapter to be used in dataset and update related operations.
    /// </summary>
    public class ProviderAdapter
    {
        /// <summary>
        /// Generic adapter constructor
        /// </summary>        
        public ProviderAdapter()
        {
            // All four commands are created up front and have no setters, so callers fill in the
            // existing objects instead of checking for null.
            this.m_SelectCommand = new ProviderCommand();
            this.m_InsertCommand = new ProviderCommand();
            this.m_UpdateCommand = new ProviderCommand();
            this.m_DeleteCommand = new ProviderCommand();            
        }

        private ProviderCommand m_SelectCommand;
        private ProviderCommand m_InsertCommand;
        private ProviderCommand m_UpdateCommand;
        private ProviderCommand m_DeleteCommand;

        /// <summary>
        /// Gets the SelectCommand object.
        /// </summary>
        public ProviderCommand SelectCommand
        {
            get { return m_SelectCommand; }
        }

        /// <summary>
        /// Gets the InsertCommand object.
        /// </summary>
        public ProviderCommand InsertCommand
        {
            get { return m_InsertCommand; }
        }

        /// <summary>
        /// Gets the UpdateCommand object.
        /// </summary>
        public ProviderCommand UpdateCommand
        {
            get { return m_UpdateCommand; }
        }

        /// <summary>
        /// Gets the DeleteCommand object.
        /// </summary>
        public ProviderCommand DeleteCommand
        {
            get { return m_DeleteCommand; }
        }
    }
}
