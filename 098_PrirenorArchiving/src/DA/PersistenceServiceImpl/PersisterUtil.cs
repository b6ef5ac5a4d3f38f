/*
 * Shared helpers for reading archived cases from either store. Stored bytes are sorted by the zip
 * local-file header: matching data is decompressed with the configured encoding, and anything else
 * is read as text. LoadJsonFile finds a case file anywhere under the archive folder by its
 * Guid-derived name. GetCatalogJsonInner decodes a database payload.
 */
using PrireNor.Commons;
using Prirenor.Archiving.DA.CatalogServices;
using Prirenor.Archiving.QueryObjects;
using Prirenor.UtilCommon;
using System;
using System.IO;

namespace Prirenor.Archiving.DA.PersistenceServiceImpl
{
    class PersisterUtil
    {
        /// <summary>
        /// Appended to every case file name, both when saving and when searching.
        /// </summary>
        public static readonly string Extension = ".barc";

        public static string GetCatalogJsonInner(byte[] data, IArchivingPersistenceObject configuration)
        {
            string catalogJson;

            if (IsDataZipCompressed(data))
            {
                var entry = new CatalogEntry(data);
                catalogJson = Compression.DecompressString(entry.Value, configuration.TextEncoding);
            }
            else
            {
                // Uncompressed database payloads are decoded as UTF-8, matching how
                // StringCatalogEntry encoded them on save.
                var entry = new StringCatalogEntry(new CatalogEntry(data));
                catalogJson = entry.TextValue;
            }

            return catalogJson;
        }

        public static bool LoadJsonFile(ArchivingPersistenceFile fileConfiguration, Guid idcase, out string json)
        {
            bool readOk = false;
            json = string.Empty;
            var name = GetFileNameToSearch(idcase);
            bool existFile = true;
            if (!string.IsNullOrEmpty(name))
            {
                if (Directory.Exists(fileConfiguration.ArchivingFolderPath))
                {
                    // Every subfolder is searched, because cases sit in per-date folders that the
                    // id alone does not reveal; the first match wins.
                    foreach (string directory in Directory.GetFiles(fileConfiguration.ArchivingFolderPath, name,
                        SearchOption.AllDirectories))
                    {
                        if (File.Exists(directory))
                        {
                            var info = File.ReadAllBytes(directory);
                            if (IsDataZipCompressed(info))
                            {
                                json = Compression.DecompressString(info, fileConfiguration.TextEncoding);
                                readOk = true;
                            }
                            else
                            {
                                // Plain files are read with TextEncoding, while database payloads
                                // use UTF-8.
                                json = File.ReadAllText(directory, fileConfiguration.TextEncoding);
                                readOk = true;
                            }
                            existFile = false;
                            break;
                        }
                    }
                }
                // existFile is still true when the folder is missing or no file matched, and both
                // cases throw.
                if (existFile)
                {
                    throw new ArchivingException(CResources.GetResourceString("Archiving_DataSourceNotFound", "Unable to get Log information, Cannot found archiving datasource"));
                }
            }
            return readOk;
        }

        private static string FormatName(string name)
        {
            return name.Replace("-", "_");
        }

        private static string GetFileNameToSearch(Guid idcase)
        {
            // The Guid's dashes become underscores and .barc is appended, the same name
            // FilePersisterServices saves under.
            return FormatName(idcase.ToString()) + Extension;
        }

        public static bool IsDataZipCompressed(byte[] data)
        {
            var magic = new byte[] { 0x50, 0x4B, 0x03, 0x04 };//zip format header  
            // Null data, or data shorter than the four-byte header, counts as not compressed.
            if ((data == null) || (data.Length < magic.Length))
            {
                return false;
            }

            for (int i = 0; i < magic.Length; ++i)
            {
                if (data[i] != magic[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
