using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Interfaces.AssignationLog;
using PrireNor.Log.Loggers.Assignation;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// Work items of case 14 as the engine reports them. Seam: the assignation log store.
    /// </summary>
    [Collection("Settings")]
    public class WorkItemTests : IDisposable
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        public WorkItemTests()
        {
            _db.Reset();
            _db.Locate();
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
        }

        // The assignation log of a case: each work item holds its own assignees, also when two
        // work items in a row have the same kind of assignation, and a name with an ampersand
        // is kept as it is.
        [Fact]
        public void TheAssignationLogGroupsTheAssigneesByWorkItem()
        {
            var entryDate = new DateTime(2026, 3, 1, 9, 0, 0);
            _db.Services[typeof(AssignationLogService)] = new Fake<AssignationLogService>().On("GetAssignationLog", a => new List<AssignationUserLogInfo>
            {
                new AssignationUserLogInfo { IdWorkflow = 7, IdCase = 14, IdTask = 32, IdWorkItem = 41, IdUser = 5, AlEntryDate = entryDate, IdAssignationLogType = 1, FullName = "Ana Lopez" },
                new AssignationUserLogInfo { IdWorkflow = 7, IdCase = 14, IdTask = 33, IdWorkItem = 42, IdUser = 6, AlEntryDate = entryDate, IdAssignationLogType = 1, FullName = "Claims & Billing" },
            }).Object;

            var log = CLogger.getAssignationLog(14, 0, 0);

            var workItems = log.SelectNodes("/AssignationLog/workItem").Cast<System.Xml.XmlElement>().ToList();
            Assert.Equal(new[] { "41", "42" }, workItems.Select(w => w.GetAttribute("id")));
            Assert.Equal(new[] { "Ana Lopez" }, workItems[0].SelectNodes(".//user/fullName").Cast<System.Xml.XmlNode>().Select(n => n.InnerText));
            Assert.Equal(new[] { "Claims & Billing" }, workItems[1].SelectNodes(".//user/fullName").Cast<System.Xml.XmlNode>().Select(n => n.InnerText));
        }
    }
}
