/*
 * Resets a private static lazy field by reflection, then has four threads make their first read of
 * Constants at the same moment. Each thread must see the full entry count. This repeats 300 times.
 */
using System;
using System.Reflection;
using System.Threading;
using PrireNor.PL.Entities.PrireNorObjects.Globalization.Constant;
using Xunit;

namespace PrireNor.PL.Entities.Tests
{
    public class LocalizationResourceMetadataTests
    {
        // Threads reading Constants for the first time at once each get the whole catalogue
        // (the lazy field is reset before each round so every round is a first read).
        [Fact]
        public void Constants_FirstReadOnSeveralThreads_GivesEveryEntry()
        {
            FieldInfo field = typeof(LocalizationResourceMetadata).GetField("_constants", BindingFlags.NonPublic | BindingFlags.Static);
            for (int round = 0; round < 300; round++)
            {
                // SetValue with a null target sets the static field, so the next read of Constants
                // builds the catalogue again.
                field.SetValue(null, null);
                var results = new object[4];
                var threads = new Thread[results.Length];
                using (var barrier = new Barrier(results.Length))
                {
                    for (int i = 0; i < threads.Length; i++)
                    {
                        int n = i;
                        threads[n] = new Thread(() =>
                        {
                            // Each thread waits here until all four have signalled, so their first
                            // reads overlap as closely as possible.
                            barrier.SignalAndWait();
                            // An exception is stored as its type name rather than left unhandled
                            // on the worker thread, so the assertion shows it in place of a count.
                            try { results[n] = LocalizationResourceMetadata.Constants.Count; }
                            catch (Exception e) { results[n] = e.GetType().Name; }
                        });
                        threads[n].Start();
                    }
                    foreach (Thread thread in threads)
                        thread.Join();
                }
                // The counts are boxed ints, so any stored exception name makes this comparison
                // fail.
                Assert.Equal(new object[] { 55, 55, 55, 55 }, results);
            }
        }
    }
}
