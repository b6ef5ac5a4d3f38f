using System;
using System.Collections.Generic;
using System.Diagnostics;
using PrireNor.Web.Services.Rest.SystemUtilitiesHandler.BusinessLogic.DatabaseBenchmark.Model;
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;

namespace PrireNor.Web.Services.Rest.SystemUtilitiesHandler.BusinessLogic.DatabaseBenchmark.Logic
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class DatabaseBenchmarkServices : IDatabaseBenchmarkServices
    {
        /// <summary>
        ///     Realiza todos los benchmark disponibles para la base de datos.
        /// </summary>
        public List<BenchmarkResult> DatabaseBenchmarkDiagnostics(TimeSpan maxDuration, int maxIterationsByTest, CConfiguration databaseConfiguration)
        {
            // Results keep the order ping, write, read; read and cleanup both walk the same
            // insertedIdsGroups, so the write step must run before them.
            List<BenchmarkResult> result = new List<BenchmarkResult>();
            result.AddRange(BenchmarkSimplePingQueries(maxDuration, maxIterationsByTest, 0, databaseConfiguration));
            result.AddRange(BenchmarkSimpleWriteBandWidhtQueries(maxDuration, maxIterationsByTest, databaseConfiguration, out var insertedIdsGroups));
            result.AddRange(BenchmarkSimpleReadBandWidhtQueries(databaseConfiguration, insertedIdsGroups));
            // Deletes every blob the write step inserted; if an earlier step throws, this is
            // skipped and the rows stay in BADPLYDATABLOBS.
            CleanBenchmarkSimpleBandWidhtDataQueries(databaseConfiguration, insertedIdsGroups);
            return result;
        }

        /// <summary>
        ///     Realiza pruebas de latencia a la base de datos.
        /// </summary>
        public List<BenchmarkResult> DatabaseBenchmarkDiagnosticsLatency(TimeSpan maxDuration, int numQueries, CConfiguration databaseConfiguration)
        {
            // Passing zero as the iteration cap plus a positive numQueries takes the fixed-count
            // branch, so maxDuration is ignored here.
            return BenchmarkSimplePingQueries(maxDuration, 0, numQueries, databaseConfiguration);
        }

        /// <summary>
        ///     Realiza pruebas de ping a la base de datos.
        ///     Si se pasa <paramref name="numQueries"/> en 0 se realizan consultas durante el tiempo-iteraciones máximos y
        ///     buscando obtener la cantida ideal de consultas para realizar en un tiempo-iteraciones máximoss.
        ///     Si <paramref name="numQueries"/> tiene un valor mayor a 0 se realizan un número fijo de pings de acuerdo al valor pasado.
        /// </summary>
        private List<BenchmarkResult> BenchmarkSimplePingQueries(TimeSpan maxDuration, int maxIterationsByTest, int numQueries, CConfiguration databaseConfiguration)
        {
            List<BenchmarkResult> result = new List<BenchmarkResult>();

            // With numQueries <= 0 the adaptive branch runs; if maxIterationsByTest is also zero
            // the loop never starts and the list is empty.
            if (numQueries > 0)
            {
                var benchmarkResult = BenchmarkSimplePingQueries(databaseConfiguration, numQueries);
                result.Add(benchmarkResult);
            }
            else
            {
                Stopwatch watch = new Stopwatch();
                watch.Start();

                // Batches grow tenfold: 1, 10, 100, 1000 pings. The time check runs only between
                // batches, so one large batch can run well past maxDuration.
                int iterations = 1;

                for (int s = 0; watch.Elapsed < maxDuration && s < maxIterationsByTest; s++)
                {
                    var benchmarkResult = BenchmarkSimplePingQueries(databaseConfiguration, iterations);
                    result.Add(benchmarkResult);

                    // Overflows int after ten multiplications, so maxIterationsByTest above ten
                    // gives wrong counts.
                    iterations *= 10;
                }
            }

            return result;
        }

        private BenchmarkResult BenchmarkSimplePingQueries(CConfiguration databaseConfiguration, int iterations)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();

            for (int s = 0; s < iterations; s++)
            {
                // A provider is created on every iteration, so each timing includes provider
                // creation as well as the query.
                var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(databaseConfiguration);
                string sqlText = "select 1 from bizagiinfo where BAInfo = 'Build'";
                dataProvider.RunQueryScalar(sqlText);
            }

            watch.Stop();

            return new()
            {
                Name = "SimplePingQueries",
                Result = $"Iterations: {iterations}, Total Duration: {watch.Elapsed}, DurationByIteration: {Math.Round(watch.Elapsed.TotalMilliseconds / iterations, 5)} millisecs"
            };
        }

        /// <summary>
        ///     Realiza pruebas de escritura de blobs desde 1kb varias veces si el tiempo no se ha cumplido para ganar mucha precisión.
        /// </summary>
        private List<BenchmarkResult> BenchmarkSimpleWriteBandWidhtQueries(TimeSpan maxDuration, int maxIterationsByTest, CConfiguration databaseConfiguration, out List<InsertedIdsGroupData> insertedIdsGroups)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();

            // Each round writes ten blobs, growing from 1 KB tenfold: 1, 10, 100, 1000 KB, and so
            // on.
            int i = 0;
            int msSizeValue = 1;

            List<BenchmarkResult> result = new List<BenchmarkResult>();
            insertedIdsGroups = new List<InsertedIdsGroupData>();
            for (; watch.Elapsed < maxDuration && i < maxIterationsByTest; i++)
            {
                BenchmarkResult benchmarkResult = BenchmarkSimpleWriteBandWidhtQueries(databaseConfiguration, 10, msSizeValue, out var insertedIds);
                result.Add(benchmarkResult);

                // The ids and size are kept per round so the read step can check lengths and the
                // cleanup can delete them.
                insertedIdsGroups.Add(new()
                {
                    Iterations = 10,
                    KilobytesSize = msSizeValue,
                    IdsGroup = insertedIds
                });

                // Buffer size is kilobytesSize * 1000 bytes, so this multiplier overflows after a
                // few rounds; maxIterationsByTest bounds how large blobs get.
                msSizeValue *= 10;
            }

            return result;
        }

        /// <summary>
        ///     Realiza pruebas de escritura de blobs de X kb varias para aprobechar mejor las interfaces I/O.
        /// </summary>
        private BenchmarkResult BenchmarkSimpleWriteBandWidhtQueries(CConfiguration databaseConfiguration, int iterations, int kilobytesSize, out List<int> insertedIds)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();

            insertedIds = new List<int>();
            for (int s = 0; s < iterations; s++)
            {
                int insertedId = BenchmarkSimpleWriteBandWidhtQueries(databaseConfiguration, kilobytesSize);
                insertedIds.Add(insertedId);
            }

            watch.Stop();

            return new()
            {
                Name = "SimpleWriteBandWidhtQueries",
                Result = $"SizeInKilobytes: {kilobytesSize}, Iterations: {iterations}, Total Duration: {watch.Elapsed}, DurationByIteration: {Math.Round(watch.Elapsed.TotalMilliseconds / iterations, 5)} millisecs"
            };
        }

        /// <summary>
        ///     Realiza una prueba de escritura de un buffer de bytes de tamaño <paramref name="kilobytesSize"/>
        /// </summary>
        private int BenchmarkSimpleWriteBandWidhtQueries(CConfiguration databaseConfiguration, int kilobytesSize)
        {
            // Decimal kilobytes (1 KB = 1000 bytes); the read check uses the same factor, so both
            // must change together.
            byte[] byteData = new byte[kilobytesSize * 1000];

            string sqlText = "INSERT INTO BADPLYDATABLOBS (bContents) VALUES (@bContents)";
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(databaseConfiguration);
            dataProvider.AddParameter("@bContents", EDataType.Image, byteData.Length, byteData);

            // Returns the identity of the new row in BADplyDataBlobs, needed to read and delete it
            // later.
            int insertedId = dataProvider.RunInsertIdentity(sqlText, new AppTableIdentity("BADplyDataBlobs", "idDplyDataBlob"));
            return insertedId;
        }

        /// <summary>
        ///     Realiza pruebas de lectura de blobs.
        /// </summary>
        private List<BenchmarkResult> BenchmarkSimpleReadBandWidhtQueries(CConfiguration databaseConfiguration, List<PrireNor.Web.Services.Rest.SystemUtilitiesHandler.BusinessLogic.DatabaseBenchmark.Logic.DatabaseBenchmarkServices.InsertedIdsGroupData> insertedIdsGroups)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();

            List<BenchmarkResult> result = new List<BenchmarkResult>();
            foreach (var insertedIdsGroup in insertedIdsGroups)
            {
                // Reads replay the same sizes and ids in the order they were written.
                BenchmarkResult benchmarkResult = BenchmarkSimpleReadBandWidhtQueries(databaseConfiguration, insertedIdsGroup.Iterations, insertedIdsGroup.KilobytesSize, insertedIdsGroup.IdsGroup);
                result.Add(benchmarkResult);
            }

            return result;
        }

        /// <summary>
        ///     Realiza pruebas de lectura de blobs con un tamaño dado en kb.
        /// </summary>
        private BenchmarkResult BenchmarkSimpleReadBandWidhtQueries(CConfiguration databaseConfiguration, int iterations, int kilobytesSize, List<int> insertedIds)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();

            foreach (int insertedId in insertedIds)
            {
                BenchmarkSimpleReadBandWidhtQueries(databaseConfiguration, kilobytesSize, insertedId);
            }

            watch.Stop();

            return new()
            {
                Name = "SimpleReadBandWidhtQueries",
                Result = $"SizeInKilobytes: {kilobytesSize}, Iterations: {iterations}, Total Duration: {watch.Elapsed}, DurationByIteration: {Math.Round(watch.Elapsed.TotalMilliseconds / iterations, 5)} millisecs"
            };
        }

        /// <summary>
        ///     Realiza una prueba de lectura de blobs con un tamaño dado en kb
        /// </summary>
        private void BenchmarkSimpleReadBandWidhtQueries(CConfiguration databaseConfiguration, int kilobytesSize, int insertedId)
        {
            string sqlText = "select bContents from BADPLYDATABLOBS where idDplyDataBlob = @idDplyDataBlob";
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(databaseConfiguration);
            dataProvider.AddParameter("@idDplyDataBlob", EDataType.Int, 4, insertedId);

            byte[] byteData = (byte[])dataProvider.RunQueryScalar(sqlText);
            // A missing blob or a length other than kilobytesSize * 1000 bytes is only traced; the
            // timing still counts it and no error is raised.
            if (byteData == null || byteData.Length != kilobytesSize * 1000)
            {
                Trace.WriteLine($"Invalid biffer size.");
            }
        }

        /// <summary>
        ///     Limpia todos los datos usados para generar pruebas que mid?n el bandwith en base de datos y la conexi?n al mismo.
        /// </summary>
        private void CleanBenchmarkSimpleBandWidhtDataQueries(CConfiguration databaseConfiguration, List<PrireNor.Web.Services.Rest.SystemUtilitiesHandler.BusinessLogic.DatabaseBenchmark.Logic.DatabaseBenchmarkServices.InsertedIdsGroupData> insertedIdsGroups)
        {
            foreach (var insertedIdsGroup in insertedIdsGroups)
            {
                CleanBenchmarkSimpleBandWidhtDataQueries(databaseConfiguration, insertedIdsGroup.IdsGroup);
            }
        }

        /// <summary>
        ///     Limpia un grupo de datos del tipo blob.
        /// </summary>
        private void CleanBenchmarkSimpleBandWidhtDataQueries(CConfiguration databaseConfiguration, List<int> insertedIds)
        {
            foreach (int insertedId in insertedIds)
            {
                CleanBenchmarkSimpleBandWidhtDataQueries(databaseConfiguration, insertedId);
            }
        }

        /// <summary>
        ///     Borra un dato del tipo blob.
        /// </summary>
        private void CleanBenchmarkSimpleBandWidhtDataQueries(CConfiguration databaseConfiguration, int insertedId)
        {
            string sqlText = "delete BADPLYDATABLOBS where idDplyDataBlob = @idDplyDataBlob";
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(databaseConfiguration);
            dataProvider.AddParameter("@idDplyDataBlob", EDataType.Int, 4, insertedId);

            // Expects exactly one row per id; zero or more rows are only traced, and cleanup
            // continues with the next id.
            if (dataProvider.ExecuteQuery(sqlText) != 1)
            {
                Trace.WriteLine($"Bandwidth data not found to delete.");
            }
        }

        /// <summary>
        /// Links one write round's size and count to the identities it inserted.
        /// </summary>
        private class InsertedIdsGroupData
        {
            public int Iterations { get; set; }

            public int KilobytesSize { get; set; }

            public List<int> IdsGroup { get; set; }
        }
    }
}
