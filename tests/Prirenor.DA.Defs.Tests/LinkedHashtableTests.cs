using Xunit;

namespace Prirenor.DA.Defs.Tests
{
    /// <summary>
    /// The history log reads a LinkedHashtable of actions after disabled actions were
    /// removed from it.
    /// </summary>
    public class LinkedHashtableTests
    {
        [Fact]
        public void LinkedHashtable_AfterRemove_CountKeysAndValuesHoldOnlyLiveEntries()
        {
            var table = new LinkedHashtable<string> { { 1, "a" }, { 2, "b" }, { 3, "c" } };

            table.Remove(2);
            table.Add(1, "a2");

            Assert.Equal(2, table.Count);
            Assert.Equal(new long[] { 3, 1 }, table.Keys);
            Assert.Equal(new[] { "c", "a2" }, table.Values);
        }
    }
}
