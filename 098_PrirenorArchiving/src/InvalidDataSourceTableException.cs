/*
 * Raised by ArchivingDataSourceFactory when a source-table value has no matching processor.
 */
using System;

namespace Prirenor.Archiving
{
    public class InvalidDataSourceTableException : Exception
    {
        public InvalidDataSourceTableException(string message) : base(message)
        {
        }
    }
}
