/*
 * Checks PaginationInf built from requested page, page size and total records: the page actually
 * shown, the page count and whether a position on the page holds a record.
 */
using PrireNor.Web.Interfaces.Entities.Model;
using Xunit;

namespace PrireNor.Web.Interfaces.Tests
{
    public class PaginationTests
    {
        [Theory]
        [InlineData(2, 25, 2)]
        [InlineData(0, 25, 1)]
        [InlineData(4, 25, 1)]
        [InlineData(9, -100, 9)]
        public void CurrentPageFallsBackToTheFirstOutsideTheRange(int page, int totalRecords, int expected)
        {
            var pagination = new PaginationInf(page, 10, totalRecords);

            Assert.Equal(expected, pagination.ActualPage);
        }

        [Fact]
        public void TheLastPageHoldsOnlyTheRemainingRecords()
        {
            var pagination = new PaginationInf(3, 10, 25);

            Assert.Equal(3, pagination.TotalPages);
            // Page 3 starts at index 20, so position 4 is index 24, the last record; position 5
            // would be 25, past the end, and position 10 lies beyond a page of 10.
            Assert.Equal(24, pagination.currentIndex(4));
            Assert.True(pagination.hasRecords(4));
            Assert.False(pagination.hasRecords(5));
            Assert.False(new PaginationInf(1, 10, 25).hasRecords(10));
        }
    }
}
