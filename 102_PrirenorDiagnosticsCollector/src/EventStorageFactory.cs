/*
 * Builds an EventStorage from a storage type name, which defaults to
 * DiagnosticsSettings.StorageType. It also holds a process-wide DefaultStorage that is created
 * once, when the class is first used.
 */
using System;

namespace Prirenor.Diagnostics.Collector
{
    internal class EventStorageFactory
    {

        internal static EventStorage CreateStorage(string storageName)
        {
            return CreateStorage(DiagnosticsSettings.StorageType, storageName);
        }

        internal static EventStorage CreateStorage(string storageTypeName, string storageName)
        {
            // A null or empty type name falls back to file-system storage. Other names are matched
            // case-insensitively, and an unknown name throws.
            if (string.IsNullOrEmpty(storageTypeName))
                return new FileSystemEventStorage(storageName);

            switch (storageTypeName.ToUpper())
            {
                case "APPENDBLOB":
                    return new AppendBlobStorage(storageName);
                case "FILESYSTEM":
                    return new FileSystemEventStorage(storageName);
                case "OMS":
                    return new OMSStorage(storageName);
                case "EVENTHUB":
                    return new EventHubStorage(storageName);
                case "REDIS":
                    return new RedisStorage(storageName);
                case "DATALAKE":
                    return new DataLakeStorage(storageName);
                default:
                    throw new Exception("Invalid storage type name");
            }
        }

        /// <summary>
        /// The static initializer runs this from DiagnosticsSettings.StorageName and StorageType.
        /// If it throws, every later use of the class fails with a TypeInitializationException, and
        /// with the default settings the first touch already opens a log file.
        /// </summary>
        static public EventStorage DefaultStorage { get; private set; } = CreateStorage(DiagnosticsSettings.StorageName);

    }
}
