/*
 * Checks how PlanGuid dates travel as JSON and the DateConverter helpers behind them. Dates are
 * written as invariant text with minutes and no seconds, DateTime.MinValue as null, and read back
 * from that text, from epoch milliseconds taken as UTC and turned into local time, or from null.
 * Only a long or a string of digits counts as epoch milliseconds; other value types give no date.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrireNor.Web.Interfaces.Plans.Model;
using PrireNor.Web.Interfaces.Rest.Util;
using Xunit;

namespace PrireNor.Web.Interfaces.Tests
{
    public class DateJsonTests
    {
        [Fact]
        public void PlanDatesAreWrittenAsInvariantTextAndReadFromEpochMillisecondsOrText()
        {
            // 45 seconds are dropped when written; MinValue stands for no date and is written as
            // null.
            var plan = new PlanGuid { CreationDate = new DateTime(2024, 3, 15, 10, 30, 45), StartDate = DateTime.MinValue };

            var json = JObject.Parse(JsonConvert.SerializeObject(plan));

            Assert.Equal("03/15/2024 10:30", (string)json["creationDate"]);
            Assert.Equal(JTokenType.Null, json["startDate"].Type);

            // Milliseconds from the UTC epoch to 10:30 UTC, read back as that instant in local
            // time.
            long ms = (long)(new DateTime(2024, 3, 15, 10, 30, 0, DateTimeKind.Utc) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            var read = JsonConvert.DeserializeObject<PlanGuid>("{\"creationDate\":\"03/15/2024 10:30\",\"startDate\":" + ms + ",\"dueDate\":null}");

            Assert.Equal(new DateTime(2024, 3, 15, 10, 30, 0), read.CreationDate);
            Assert.Equal(new DateTime(2024, 3, 15, 10, 30, 0, DateTimeKind.Utc).ToLocalTime(), read.StartDate);
            Assert.Null(read.DueDate);
        }

        [Theory]
        [InlineData(1500L)]
        [InlineData("1500")]
        public void NumbersAndDigitStringsAreEpochMilliseconds(object value)
        {
            // 1500 ms is one and a half seconds after the UTC epoch, compared in local time.
            var expected = new DateTime(1970, 1, 1, 0, 0, 1, 500, DateTimeKind.Utc).ToLocalTime();

            Assert.Equal(expected, DateConverter.ObjectToServerDate(value));
        }

        [Theory]
        [InlineData(1500)]
        [InlineData(null)]
        public void OtherValueTypesGiveNoDate(object value)
        {
            Assert.Null(DateConverter.ObjectToServerDate(value));
        }

        [Fact]
        public void DateOnlyValuesTakeTheShortInvariantPatternAndRejectTheTime()
        {
            Assert.Equal(new DateTime(2024, 3, 15), DateConverter.ObjectOnlyDateToServerDate("03/15/2024"));
            // The date-only pattern accepts no time part and throws FormatException instead.
            Assert.Throws<FormatException>(() => DateConverter.ObjectOnlyDateToServerDate("03/15/2024 10:30"));
        }

        [Fact]
        public void JavaScriptMillisecondsRoundTripThroughServerTime()
        {
            Assert.Equal(1500L, DateConverter.ToJavaScript(DateConverter.ToServerDate(1500L)));
            Assert.Equal(1500L, DateTimeHelper.ConvertFromDateTimeToUtcMilliseconds(new DateTime(1970, 1, 1, 0, 0, 1, 500, DateTimeKind.Utc)));
        }
    }
}
