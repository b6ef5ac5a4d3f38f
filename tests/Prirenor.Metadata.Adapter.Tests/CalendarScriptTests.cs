using System;
using Prirenor.Metadata.Adapter.AdapterForStudio.Calendar.ScriptBuilders;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Entities;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Xunit;

namespace Prirenor.Metadata.Adapter.Tests
{
    /// <summary>
    /// The studio adapter's calendar scripts (Calendar ScriptBuilders resources): a holiday schema
    /// is merged by its guid, with its name quoted as a literal.
    /// </summary>
    public class CalendarScriptTests
    {
        [Fact]
        public void AHolidaySchemaIsMergedByItsGuid()
        {
            var guid = Guid.NewGuid();
            var action = new AdapterAction
            {
                ScriptActionType = ScriptActionType.Merge,
                RelationalObject = new HolidayRelationalAdapter { GuidHolidaySchema = guid, HolidaySchemaName = "Saint Patrick's" }
            };

            string script = new HolidayScriptBuilderStudioSql().GetScript(action);

            Assert.Contains($"USING (SELECT '{guid}') AS POST (guidHolidaySchema)", script);
            Assert.Contains("UPDATE SET HolidaySchemaName = 'Saint Patrick''s'", script);
        }
    }
}
