using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Prirenor.Injection.ServiceLocator;
using PrireNor.Defs;
using Prirenor.Settings;
using PrireNor.Log.DA.Azure.Assignation;
using Xunit;

namespace PrireNor.Log.Tests
{
    /// <summary>The transition log kept in table storage, read with the local store (FakeDatabase).</summary>
    public class CaseTrailCultureTests
    {
        // On a server in a German culture, the case trail copies the entry dates into the temporary
        // table in a form SQL Server reads whatever its language.
        [Fact]
        public void TrailOnAGermanServerWritesEntryDatesInIsoForm()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            using (var store = new TableStorageEmulator())
            {
                try
                {
                    var logger = new TransitionLogDA(store.Table("TransitionIdCaseDes"), store.Table("TransitionLogIdTransitionDes"));
                    logger.AddToTransitionLog(10, 5, ETransitionType.Normal, 100, 101, 7, new DateTime(2026, 3, 15, 12, 0, 0, DateTimeKind.Utc));
                    store.WaitForRows("TransitionIdCaseDes", 1);
                    var db = FakeDatabase.Instance;
                    db.Reset();
                    db.Locate();
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");

                    logger.GetTrailInfo(10);

                    var insert = db.Statements.Single(s => s.Sql.Contains("INSERT INTO")).Sql;
                    Assert.Matches(new Regex(@"'2026-03-15T\d\d:\d\d:\d\d\.\d{3}'"), insert);
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    ServiceLocatorInstance.Instance.Injector = null;
                    CSettingsFactory.Clean();
                    CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
                }
            }
        }
    }
}
