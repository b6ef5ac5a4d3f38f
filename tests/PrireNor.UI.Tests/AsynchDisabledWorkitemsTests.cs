/*
 * Checks the filter of the disabled asynchronous work items page against the signed-in
 * administrator's permissions. A hand-built table of two work items goes to
 * FilterAWIForPermissionsUser on a page subclass whose authorization and user are replaced. The
 * authorization grants application 3 and workflow class 17, and the user belongs to organization
 * 5. The result shows which rows the filter keeps.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.UI.WFBiz;
using Prirenor.UtilCommon.Scheduler.VOs;
using Xunit;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// The asynchronous work item retries page: of the disabled work items it lists only those of the
    /// administrator's applications, organizations and workflow classes.
    /// </summary>
    [Collection("ServiceLocator")]
    public class AsynchDisabledWorkitemsTests : Portal
    {
        [Fact]
        public void AWorkItemWithoutApplicationIsLeftOutAndTheOthersAreListed()
        {
            Request("App/Admin/AsynchDisabledWorkitems.aspx");
            // The fake grants exactly one application (3) and one workflow class (17). Every row
            // below uses class 17, so only the application can decide between them.
            var authorization = new Fake<IBLAuthorization>()
                .On("GetAuthorizedApplications", a => new ReadOnlyCollection<int>(new[] { 3 }))
                .On("GetWFClassAuthorizedItemsWithoutInheritance", a => new ArrayList { 17 });
            var workitems = new DataTable();
            workitems.Columns.Add("idWorkitem", typeof(int));
            workitems.Columns.Add("idWfClass", typeof(int));
            workitems.Columns.Add("idApplication", typeof(int));
            workitems.Columns.Add("idOrg", typeof(int));
            // Work item 1 matches application 3, class 17 and organization 5 in every column.
            workitems.Rows.Add(1, 17, 3, 5);
            // Work item 2 differs from work item 1 only by having no application (DBNull), so only
            // the missing application can keep it out of the list.
            workitems.Rows.Add(2, 17, DBNull.Value, 5);

            DataTable listed = new RetriesPage(authorization.Object).FilterAWIForPermissionsUser(workitems);

            // Worked example: of ids 1 and 2, only 1 is expected. The comparison is of the id
            // sequence, so extra or reordered rows also fail.
            Assert.Equal(new[] { 1 }, listed.Rows.Cast<DataRow>().Select(r => (int)r["idWorkitem"]));
        }

        /// <summary>The retries page of a signed-in administrator of organization 5.</summary>
        private sealed class RetriesPage : CAsynchDisabledWorkitems
        {
            private readonly IBLAuthorization _authorization;

            public RetriesPage(IBLAuthorization authorization)
            {
                _authorization = authorization;
            }

            public override IBLAuthorization oBLAuthorization => _authorization;

            /// <summary>
            /// The initializer runs once per page, so every read of oUser returns the same
            /// administrator and its credential.
            /// </summary>
            public override PrireNor.BL.User.CUser oUser { get; } = new Administrator();
        }

        private sealed class Administrator : PrireNor.BL.User.CUser
        {
            public Administrator()
            {
                // User id 7007 has one organization with id 5, which matches the idOrg of both
                // rows, so the organization check passes for each row.
                Credential = new CCredential
                {
                    iUserId = 7007,
                    alOrganizations = new ArrayList { new COrganizationVO(5, "Head office", DateTime.Today, 0, 0, 0, "UTC", Guid.NewGuid()) }
                };
            }
        }
    }
}
