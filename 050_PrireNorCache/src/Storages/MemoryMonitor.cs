using System;
using System.Runtime.InteropServices;
using System.Threading;
using PrireNor.Defs;

namespace PrireNor.Cache.Storages
{
    /// <summary>
    /// Event handler for memory limit reached event
    /// </summary>
    public delegate void MemoryEventHandler(object sender, MonitoringMemoryEventArgs arg);

    /// <summary>
    /// Monitors memory usage and checks that it is within configured limits. Depending on the applications' configuration,
    /// monitoring can be triggered by periodic checks or when a memory allocation fails.
    /// </summary>
    public class MemoryMonitor : IDisposable
    {
        public MemoryMonitor(byte percentageLimit)
        {
            memoryLimitPercentage = percentageLimit;
            // The callback runs on a thread-pool thread every 60000 ms, and the first check
            // happens one minute after construction.
            TimerCallback callback = MonitorMemory;

            //Check the available memory every minute
            int delay = 60000;
            memTimer = new Timer(callback, null, delay, delay);
        }

        /// <summary>
        /// Monitors the memory.
        /// </summary>
        /// <param name="stateInfo">State info.</param>
        private void MonitorMemory(Object stateInfo)
        {
            MemoryStatusEx memStatus = new MemoryStatusEx();
            // The native call requires the struct size in its first field, otherwise it fails.
            memStatus.length = (Int32)Marshal.SizeOf(memStatus);
            bool available;
            try
            {
                available = GlobalMemoryStatusEx(ref memStatus);
            }
            catch (EntryPointNotFoundException)
            {
                // No kernel32 (Mono on Linux): the same figures from /proc/meminfo.
                available = ReadProcMemInfo(ref memStatus);
            }
            catch (DllNotFoundException)
            {
                available = ReadProcMemInfo(ref memStatus);
            }
            if (!available)
            {
                // The exception is raised on the timer thread, outside any caller's try block.
                throw new CCacheException(BaseApplicationException.ENumberError.AUTHENTICATOR_MACHINE_NO_INTHEPOOL, string.Format(Prirenor.UtilCommon.CResources.GetResourceString("WMImemoryMonitor_Err", "MemoryMonitor: Memory info not available, error code {0}"), Marshal.GetLastWin32Error()));
            }

            //Check physical memory: availPhys, totalPhys
            //Check virtual memory: availVirtual, totalVirtual
            //Check page file: availPageFile, totalPageFile

            byte availablePercentage = (byte)(((double)memStatus.availPageFile / (double)memStatus.totalPageFile) * 100);
            // Only the page file is compared, for example 150 of 1000 MB free is 15%, which is
            // below a limit of 20 and fires the event.
            bool limitReached = availablePercentage < memoryLimitPercentage;
            if (limitReached || memoryLimitWasReached)
            {
                memoryLimitWasReached = limitReached;
                if (MemoryLimitReached != null)
                {
                    // The second argument is false once, when memory recovers after the limit
                    // was reached.
                    MemoryLimitReached(this, new MonitoringMemoryEventArgs(availablePercentage, limitReached));
                }
            }
        }

        /// <summary>
        /// This fires when the current memory usage hits the configured limit.
        /// </summary>
        public event MemoryEventHandler MemoryLimitReached;

        #region Flow control

        /// <summary>
        /// Cleanup
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        /// <summary>
        /// The page-file figures of Linux: memory and swap together as the total, what is still
        /// available of both as the available part. False where there is no /proc/meminfo.
        /// </summary>
        private static bool ReadProcMemInfo(ref MemoryStatusEx status)
        {
            const string memInfo = "/proc/meminfo";
            if (!System.IO.File.Exists(memInfo))
            {
                return false;
            }
            ulong total = 0, available = 0;
            foreach (var line in System.IO.File.ReadAllLines(memInfo))
            {
                var parts = line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                ulong kilobytes;
                if (parts.Length < 2 || !ulong.TryParse(parts[1], out kilobytes))
                {
                    continue;
                }
                if (parts[0] == "MemTotal" || parts[0] == "SwapTotal")
                {
                    total += kilobytes * 1024;
                }
                else if (parts[0] == "MemAvailable" || parts[0] == "SwapFree")
                {
                    available += kilobytes * 1024;
                }
            }
            status.totalPageFile = total;
            status.availPageFile = available;
            return total > 0;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        static extern bool GlobalMemoryStatusEx([In, Out] ref MemoryStatusEx status);

        // ReSharper disable once UnusedMember.Local
        private struct MemoryStatusEx
        {
            /// <summary>
            /// The field order and types must follow the native MEMORYSTATUSEX layout for
            /// marshalling.
            /// </summary>
            public int length;
            public int memoryLoad;
            public ulong totalPhys;
            public ulong availPhys;
            public ulong totalPageFile;
            public ulong availPageFile;
            public ulong totalVirtual;
            public ulong availVirtual;
            public ulong ullAvailExtendedVirtual;
        }
        #endregion

        #region Instance Variables

        private readonly byte memoryLimitPercentage;
        private bool memoryLimitWasReached;
        /// <summary>
        /// The timer is held in a field so it is not collected while the monitor lives.
        /// </summary>
        private readonly Timer memTimer;
        #endregion
    }

    /// <summary>
    /// Data holder for memory monitoring notifications
    /// </summary>
    public class MonitoringMemoryEventArgs : EventArgs
    {
        private byte availableMemoryPercentage;
        private bool memoryLimitReached;

        public MonitoringMemoryEventArgs(byte _availableMemoryPercentage, bool _memoryLimitReached)
        {
            availableMemoryPercentage = _availableMemoryPercentage;
            memoryLimitReached = _memoryLimitReached;

        }

        /// <summary>
        /// Available memory, expressed as a percentage of the total page file.
        /// </summary>
        public byte AvailableMemoryPercentage
        {
            get { return availableMemoryPercentage; }
        }

        /// <summary>
        /// Indicates that we are very close from reaching the technical limit of memory usage with the current monitor's configuration.
        /// </summary>
        public bool MemoryLimitReached
        {
            get { return memoryLimitReached; }
        }
    }
}
