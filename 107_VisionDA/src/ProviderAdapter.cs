/*
 * Holds four commands, for select, insert, update and delete, and each is created empty in the
 * constructor, so the getters never return null. The properties have no setters, so callers fill
 * each command's text and parameter list on the existing object.
 */
namespace Vision.DA
{
	/// <summary>
	/// Summary description for ProviderAdapter.
	/// </summary>
	public class ProviderAdapter
	{
        private ProviderCommand m_SelectCommand;

        private ProviderCommand m_InsertCommand;

        private ProviderCommand m_UpdateCommand;

        private ProviderCommand m_DeleteCommand;

        public ProviderAdapter()
		{
            this.m_SelectCommand = new ProviderCommand();
            this.m_InsertCommand = new ProviderCommand();
            this.m_UpdateCommand = new ProviderCommand();
            this.m_DeleteCommand = new ProviderCommand();
		}

        public ProviderCommand SelectCommand
        { get { return this.m_SelectCommand; } }

        public ProviderCommand InsertCommand
        { get { return this.m_InsertCommand; } }

        public ProviderCommand UpdateCommand
        { get { return this.m_UpdateCommand; } }

        public ProviderCommand DeleteCommand
        { get { return this.m_DeleteCommand; } }
	}
}
