/*
 * Event data that carries a ChangeSet, a connection string and an Oracle flag. All three are
 * public fields set by the constructor.
 */
using System;
using Prirenor.Catalog.Entities;

namespace Prirenor.Catalog.Interfaces
{
    public class CatalogEventArgs : EventArgs
    {
        public ChangeSet _changeSet;
        public string _connectionString;
        public bool _isOracle;

        public CatalogEventArgs(ChangeSet changeSet, string connectionString, bool isOracle)
        {
            _changeSet = changeSet;
            _connectionString = connectionString;
            _isOracle = isOracle;
        }
    }
}
