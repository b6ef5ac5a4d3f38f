/*
 * Writes and reads a PlanGuid creation date while the thread culture is de-DE and expects the same
 * invariant text and value as under any other culture.
 */
using System;
using System.Globalization;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrireNor.Web.Interfaces.Plans.Model;
using Xunit;

namespace PrireNor.Web.Interfaces.Tests
{
    public class PlanDateCultureTests
    {
        // A server whose culture writes dates with dots still gives and takes the invariant form.
        [Fact]
        public void PlanDatesStayInvariantOnAServerWithAnotherCulture()
        {
            // The culture is per thread and xUnit may reuse the thread, so the original is
            // restored in finally.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var json = JObject.Parse(JsonConvert.SerializeObject(new PlanGuid { CreationDate = new DateTime(2024, 3, 15, 10, 30, 0) }));
                var read = JsonConvert.DeserializeObject<PlanGuid>("{\"creationDate\":\"03/15/2024 10:30\"}");

                Assert.Equal("03/15/2024 10:30", (string)json["creationDate"]);
                Assert.Equal(new DateTime(2024, 3, 15, 10, 30, 0), read.CreationDate);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
