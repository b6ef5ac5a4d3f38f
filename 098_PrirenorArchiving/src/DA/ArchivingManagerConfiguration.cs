/*
 * Holds the settings for one archiving run. The setters for package size and thread count keep the
 * previous value when given one outside their accepted range.
 */
using System;

namespace Prirenor.Archiving.DA
{
    public sealed class ArchivingManagerConfiguration
    {
        private int _packageSize = 1000;
        private int _maxThreads = 1;

        private DateTime? _fromDate;
        private DateTime _toDate;

        public DateTime? FromDate
        {
            get { return _fromDate; }
            set { _fromDate = value; }
        }

        public DateTime ToDate
        {
            get { return _toDate; }
            set { _toDate = value; }
        }

        public int PackageSize
        {
            get { return _packageSize; }
            // Only a positive value smaller than the current one is kept, so the size can shrink
            // from 1000 but not grow; for example, setting 500 and then 800 leaves 500.
            set { _packageSize = value > 0 && value < _packageSize ? value : _packageSize; }
        }

        public int MaxThreads
        {
            get { return _maxThreads; }
            set { _maxThreads = value > 0 ? value : _maxThreads; }
        }
    }
}
