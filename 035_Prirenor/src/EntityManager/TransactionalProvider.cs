namespace PrireNor.EntityManager
{
	using Interfaces;
	using Interfaces.CustomSource;
	using Implementation.Adapters;

	/// <summary>
	/// Base provider implementation of transactional contract
	/// </summary>
	internal class TransactionalProvider : ITransactionalProvider<IProviderVirtualDA>
	{
		/// <summary>
		/// Starts outside a transaction; the flag is only set after BeginTransaction on the
		/// provider returns.
		/// </summary>
		public TransactionalProvider(IProviderVirtualDA provider)
		{
			this.Provider = provider;
			this.InTransaction = false;
		}

		/// <summary>
		/// Underlying provider instance
		/// </summary>
		public IProviderVirtualDA Provider { get; private set; }

		/// <summary>
		/// True if the provider is current in a transaction
		/// </summary>
		public bool InTransaction { get; set; }

		/// <summary>
		/// Gets underlying provider if its a custom provider or it's adapted
		/// </summary>
		public ICustomProviderDA CustomProvider
		{
			// Checks the provider directly first, then unwraps an adapter; returns null when it is
			// neither.
			get 
			{
				var customProvider = this.Provider as ICustomProviderDA;
				if (customProvider != null) return customProvider;
				var customProviderAdapter = this.Provider as CustomProviderDAAdapter;
				return customProviderAdapter == null ? null : customProviderAdapter.CustomProvider;
			}
		}

		/// <summary>
		/// Indicates whether the provider was disposed
		/// </summary>
		protected bool Disposed = false;

		/// <summary>
		/// Begin transaction
		/// </summary>
		public void BeginTransaction()
		{
			// The flag is set after the provider call, so a failed begin leaves InTransaction
			// false.
			this.Provider.BeginTransaction();
			this.InTransaction = true;
		}

		/// <summary>
		/// Commit transaction
		/// </summary>
		public void Commit()
		{
			// The flag is cleared before the provider call, so it reads false even when commit
			// throws.
			this.InTransaction = false;
			this.Provider.Commit();
		}

		/// <summary>
		/// Rollback transaction
		/// </summary>
		public void Rollback()
		{
			// Cleared first as in Commit, so a failing rollback still leaves the wrapper out of a
			// transaction.
			this.InTransaction = false;
			this.Provider.Rollback();
		}

		/// <summary>
		/// Dispose method
		/// </summary>
		public void Dispose()
		{
			// Guards against disposing the provider twice; the flag is set only after the provider
			// disposes without error.
			if (!Disposed)
			{
				this.Provider.Dispose();
				Disposed = true;
			}
		}
	}
}
