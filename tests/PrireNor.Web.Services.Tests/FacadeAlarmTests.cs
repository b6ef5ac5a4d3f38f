/*
 * Checks the alarm handler facade over a fake or real alarm business layer. Add and edit send the
 * alarm's fields to the layer in a fixed order, and the id returned by an add is written back onto
 * the alarm. Every failure the facade meets, a missing mode or an exception from the layer, comes
 * back as false rather than an exception. The last test uses the real business layer to list the
 * built-in assignation rules an alarm may name as its recipients.
 */
using System;
using System.Collections.Generic;
using PrireNor.Defs;
using Prirenor.Metadata.BusinessRules.Rules;
using PrireNor.Web.Services.Rest.AlarmHandler.Facade;
using PrireNor.Web.Services.Rest.AlarmHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// A task's alarms are added and edited through the alarm business layer; any failure
    /// (a missing mode or a refusing backend) is answered false.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeAlarmTests
    {
        /// <summary>
        /// Each call builds a new alarm, so a test that clears a mode does not affect the others.
        /// </summary>
        private static Alarm NewAlarm() => new Alarm
        {
            IdTask = 4, RecurrMode = new KeyValueVO(2, "daily"), LapseMode = new KeyValueVO(3, "hours"),
            ScheduleType = new KeyValueVO(5, "working"), AlarmTime = 8, AlarmRecurrTime = 24, SendAlarms = true
        };

        [Fact]
        public void An_added_alarm_takes_the_new_id_and_an_edit_sends_the_same_fields_with_the_id_last()
        {
            var calls = new List<string>();
            // Each call records its arguments joined by commas; AddAlarm returns the new id 31 and
            // EditAlarm returns nothing.
            var alarms = new Fake<IBLAlarm>()
                .On("AddAlarm", a => { calls.Add(string.Join(",", a)); return 31; })
                .On("EditAlarm", a => { calls.Add(string.Join(",", a)); return null; });
            var facade = FacadeSeams.Create<IAlarmHandlerFacade>("PrireNor.Web.Services.Rest.AlarmHandler.Facade.AlarmHandlerFacade", alarms.Object);
            var alarm = NewAlarm();

            Assert.True(facade.AddAlarm(alarm));
            Assert.Equal(31, alarm.IdAlarm);
            Assert.True(facade.EditAlarm(alarm));
            // The add sends task 4, keys 2 and 3, times 8 and 24, the flag and key 5; the edit
            // sends the same fields with id 31 appended last.
            Assert.Equal(new[] { "4,2,3,8,24,True,5", "4,2,3,8,24,True,5,31" }, calls);
        }

        [Fact]
        public void An_alarm_without_a_mode_or_refused_by_the_backend_is_answered_false()
        {
            var alarms = new Fake<IBLAlarm>()
                .On("AddAlarm", a => throw new InvalidOperationException("db down"))
                .On("DeleteAlarm", a => throw new InvalidOperationException("db down"));
            var facade = FacadeSeams.Create<IAlarmHandlerFacade>("PrireNor.Web.Services.Rest.AlarmHandler.Facade.AlarmHandlerFacade", alarms.Object);
            var withoutMode = NewAlarm();
            withoutMode.LapseMode = null;

            Assert.False(facade.AddAlarm(withoutMode));
            // An alarm without a lapse mode is answered false before the business layer is ever
            // called.
            Assert.Empty(alarms.Calls);
            Assert.False(facade.AddAlarm(NewAlarm()));
            // A throwing DeleteAlarm also comes back as false instead of an exception.
            Assert.False(facade.DeleteAlarm(31));
        }

        // The recipients an alarm can name: 122's business layer lists 114's built-in assignation rules.
        [Fact]
        public void The_boss_levels_are_the_built_in_assignation_rules_by_their_guids()
        {
            // The business layer is given no job-manager factory, and listing the boss levels
            // still succeeds without one.
            var facade = FacadeSeams.Create<IAlarmHandlerFacade>("PrireNor.Web.Services.Rest.AlarmHandler.Facade.AlarmHandlerFacade", new PrireNor.BL.CBLAlarm(null));

            var levels = facade.GetBossLevel();

            // Twelve levels: index 0 is the current assignee, index 10 is the level-10 boss rule,
            // and index 11 is the radicator rule.
            Assert.Equal(12, levels.Count);
            Assert.Equal(SystemRule.CURRENT_ASSIGNEE_GUID, levels[0].Guid);
            Assert.Equal(SystemRule.CURRENT_ASSIGNEE_BOSS_LEVEL10_GUID, levels[10].Guid);
            Assert.Equal("AssignationRadicator", levels[11].DisplayName);
            // Every listed guid must be recognised as a system assignation rule.
            Assert.All(levels, level => Assert.True(SystemRuleManager.IsSystemRuleAssignation(level.Guid.Value)));
        }
    }
}
