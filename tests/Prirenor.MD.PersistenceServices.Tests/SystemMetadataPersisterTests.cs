/*
 * Tests that the system-metadata persister replaces the stored file hashes with a delete followed
 * by one insert per file, and reads the catalog rows back. A fake data provider records every SQL
 * text passed to RunQuery. It answers a one-argument call as a command with nothing, and any other
 * call with a copy of a prepared one-row table. The fake factory hands out that provider to the
 * persister.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Catalog.Server.SystemMetadata.Entities.Relacional;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.MD.PersistenceServices.Catalog.SystemMetadata;
using Xunit;

namespace Prirenor.MD.PersistenceServices.Tests
{
    /// <summary>
    /// System metadata, database side: the persister keeps the hash of each shipped
    /// system-metadata file in BACONFIGFILESCATALOG (the part's Properties/Resources SQL).
    /// </summary>
    public class SystemMetadataPersisterTests
    {
        [Fact]
        public void TheFilesHashesAreReplacedAndReadBack()
        {
            var sent = new List<string>();
            var stored = new DataTable("BACONFIGFILESCATALOG");
            stored.Columns.Add("fileHash");
            stored.Columns.Add("fileObject");
            stored.Rows.Add("abc", "Language");
            // The second argument to Create is discarded, so only the handler's answers matter
            // here.
            var provider = Fake<IDataProvider>.Create((name, args) =>
            {
                switch (name)
                {
                    case "get_ProviderType": return EProviderType.SqlServer;
                    case "RunQuery":
                        sent.Add((string)args[0]);
                        // A call with only the SQL text is a write and gets null, while a call
                        // with more arguments gets the data set, so one fake serves both the
                        // writes and the read.
                        if (args.Length == 1) return null;
                        var data = new DataSet();
                        // A copy is returned so that the caller never holds the prepared table
                        // itself.
                        data.Tables.Add(stored.Copy());
                        return data;
                    default: return null;
                }
            }, out _);
            var factory = new Fake<Prirenor.MD.Persistence.IDataProviderFactory>().On("GetDataProvider", a => provider).Object;
            var persister = new SystemMetadataPersister(factory, null);

            // The apostrophe in "d'1" shows quoting: the insert text must carry it doubled, as
            // 'd''1'.
            persister.UpdateConfigFileCatalogs(new List<CatalogConfigFile> { new CatalogConfigFile { fileHash = "d'1", fileObject = "Holidays" } });
            var files = persister.GetCatalogConfigFiles();

            Assert.Equal(new[] { "DELETE FROM BACONFIGFILESCATALOG", "INSERT INTO BACONFIGFILESCATALOG (fileHash, fileObject) VALUES ('d''1', 'Holidays')" }, sent.Take(2));
            // The fake never changes its table, so the read returns the prepared "abc"/"Language"
            // row and not the inserted one.
            Assert.Equal("abc Language", string.Join(" ", files.Select(f => f.fileHash + " " + f.fileObject)));
        }
    }
}
