using System;
using System.Reflection;
using Prirenor.DataStore.WorkingTimeSchema;
using Xunit;

namespace Prirenor.DataStore.Tests
{
    public class WorkingTimeSchemaTests
    {
        // A schema with rows for Monday to Friday only (Sunday is 1 in the database): Saturday
        // 2026-03-07 has no row, so it has no working time and does not take Friday's hours.
        [Fact]
        public void WorkingTimeSchema_DayWithoutARow_HasNoWorkingTime()
        {
            var schema = new WorkintTimeSchemaList();
            for (int weekDay = 2; weekDay <= 6; weekDay++)
            {
                schema.Items.Add(new WorkingTimeSchemaItem { Id = weekDay, WeekDay = weekDay, IsWorking = true, TimeFrom1 = new DateTime(1900, 1, 1, 9, 0, 0), TimeTo1 = new DateTime(1900, 1, 1, 17, 0, 0) });
            }
            MethodInfo getItem = typeof(WorkingTimeSchemaHelper).GetMethod("GetItem", BindingFlags.Instance | BindingFlags.NonPublic);

            var item = (WorkingTimeSchemaItem)getItem.Invoke(new WorkingTimeSchemaHelper(), new object[] { new DateTime(2026, 3, 7), schema });

            Assert.False(item.IsWorking);
        }
    }
}
