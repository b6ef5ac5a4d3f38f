using Prirenor.DA;

namespace Prirenor.Archiving.Helpers
{
    /// <summary>
    /// Transaction of data provider
    /// </summary>
    internal class TransactionObject : ITransactionObject
    {
        /// <summary>
        /// Indicates if the service inits this transaction
        /// </summary>
        private bool _inLocalTransaction;

        /// <summary>
        /// The configuration class to get the de data provider
        /// </summary>
        private CConfiguration _configuration;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransactionObject" /> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        internal TransactionObject(CConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Implements the <see cref="ITransactionObject.StartTransaction"/>
        /// </summary>
        public void StartTransaction()
        {
            //begin transaction
            using (IDataProvider dataProvider = GetDataProvider())
            {
                // If a transaction is already open on the provider, this object does not own it,
                // and commit and rollback leave it to its owner.
                _inLocalTransaction = !dataProvider.InTransaction;

                // The state is recorded on each start, so one instance should wrap one transaction
                // at a time.
                if (_inLocalTransaction)
                {
                    dataProvider.BeginTransaction();
                }
            }
        }

        /// <summary>
        /// Implements the <see cref="ITransactionObject.CommitTransaction"/>
        /// </summary>
        public void CommitTransaction()
        {
            if (!_inLocalTransaction)
            {
                return;
            }

            // A new provider is created for every call. Commit only works if the factory's
            // providers share the transaction state started in StartTransaction.
            using (IDataProvider dataProvider = GetDataProvider())
            {
                if (dataProvider.InTransaction)
                {
                    // The InTransaction check makes a commit with no open transaction a no-op
                    // instead of an error.
                    dataProvider.Commit();
                }
            }
        }

        /// <summary>
        /// Implements the <see cref="ITransactionObject.Rollback"/>
        /// </summary>
        public void Rollback()
        {
            if (!_inLocalTransaction)
            {
                return;
            }

            using (IDataProvider dataProvider = GetDataProvider())
            {
                if (dataProvider.InTransaction)
                {
                    dataProvider.Rollback(true);
                }
            }
        }

        private IDataProvider GetDataProvider()
        {
            return CDatabaseFactory.getDatabaseFactory().createDataProvider(_configuration);
        }
    }
}
