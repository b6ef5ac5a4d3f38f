namespace PrireNor.EntityManager
{
	using Interfaces.CustomSource;

	/// <summary>
	/// Custom provider implementation of transactional contract
	/// </summary>
	internal class CustomTransactionalProvider : ITransactionalProvider<ICustomProviderDA>
	{
		/// <summary>
		/// Same contract as TransactionalProvider but holds a custom provider directly, with no
		/// adapter.
		/// </summary>
		public CustomTransactionalProvider(ICustomProviderDA provider)
		{
			this.Provider = provider;
			this.InTransaction = false;
		}

		public ICustomProviderDA Provider { get; private set; }

		public bool InTransaction { get; set; }

		/// <summary>
		/// Indicates whether the provider was disposed
		/// </summary>
		protected bool Disposed = false;

		/// <summary>
		/// Begin transaction
		/// </summary>
		public void BeginTransaction()
		{
			// Flag set only after begin succeeds.
			this.Provider.BeginTransaction();
			this.InTransaction = true;
		}

		/// <summary>
		/// Commit transaction
		/// </summary>
		public void Commit()
		{
			// Flag cleared before commit, so it is false even if commit fails.
			this.InTransaction = false;
			this.Provider.Commit();
		}

		/// <summary>
		/// Rollback transaction
		/// </summary>
		public void Rollback()
		{
			// Flag cleared before rollback, so it is false even if rollback fails.
			this.InTransaction = false;
			this.Provider.Rollback();
		}

		/// <summary>
		/// Dispose method
		/// </summary>
		public void Dispose()
		{
			// Disposes at most once; an exception in Dispose leaves the flag unset.
			if (!Disposed)
			{
				this.Provider.Dispose();
				Disposed = true;
			}
		}
	}
}
