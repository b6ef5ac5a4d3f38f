using PrireNor.Resources;
using Xunit;

namespace PrireNor.Resources.Tests
{
    /// <summary>
    /// Multilanguage metadata: an entity's system table is found by its name in the part's
    /// PrirenorTables resource (the numbers of 002's PrireNorTableDefinition); a table the tree
    /// gives no number has none, and the multilanguage lookups skip it.
    /// </summary>
    public class TableIdTests
    {
        [Theory]
        [InlineData("ALARMJOBRECIPIENTLOG", 97)]
        [InlineData("STOREDQUERYFORM", 0)]
        public void ASystemTableIsFoundByItsName(string table, int id)
        {
            Assert.Equal(id, new CLanguageManager().GetPrireNorTableId(table));
        }
    }
}
