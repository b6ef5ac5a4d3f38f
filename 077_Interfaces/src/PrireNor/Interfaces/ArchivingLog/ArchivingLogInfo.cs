/*
 * Plain data holder for one log entry: a package Guid, an optional case Guid, a success flag, a
 * timestamp and a message, all freely settable.
 */
using System;

namespace Prirenor.Interfaces.ArchivingLog
{
    public class ArchivingLogInfo
    {        

        #region Properties

        public Guid IdPackege { get; set; }

        public Guid? IdCase { get; set; }

        public bool IsSuccess { get; set; }

        public DateTime LogData { get; set; }

        public string LogMessage { get; set; }

        #endregion Properties
    }
}
