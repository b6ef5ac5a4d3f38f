/*
 * Checks FilterProfilesForPermissionsUser of the profiles search page. Given three roles and a
 * list of requested columns, it should keep only the roles the authorization allows for module
 * visibility and build a table from them. The fake authorization checks each call's object type
 * and permission type. It answers Deny for audit, NoDefined for hr and Allow for sales, so only an
 * explicit Allow lists a role.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.Defs;
using PrireNor.Organization;
using PrireNor.UI.WFBiz;
using Xunit;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// User administration: the profiles page lists only the roles whose module visibility the
    /// administrator is allowed, with their id, name, display name and type columns.
    /// </summary>
    [Collection("ServiceLocator")]
    public class ProfilesAdminTests : Portal
    {
        [Fact]
        public void OnlyTheRolesTheAdministratorMaySeeAreListed()
        {
            Request("App/Admin/ProfilesAdminSearch.aspx");
            var sales = new CRole(1, "sales", "Sales", Guid.NewGuid().ToString());
            var audit = new CRole(2, "audit", "Audit", Guid.NewGuid().ToString());
            var hr = new CRole(3, "hr", "HR", Guid.NewGuid().ToString());
            var authorization = new Fake<IBLAuthorization>().On("IsPermissionGranted", a =>
            {
                // These assertions run inside the fake, so a call for any other object or
                // permission type fails the test.
                Assert.Equal(AuthorizationObjectType.Role, a[0]);
                Assert.Equal(AuthorizationPermissionType.ModuleVisibility, a[2]);
                // The answer is chosen by the role's Guid in the second argument.
                return (Guid)a[1] == audit.GuidRole ? AuthorizationJsonPermissionStatus.Deny
                    : (Guid)a[1] == hr.GuidRole ? AuthorizationJsonPermissionStatus.NoDefined : AuthorizationJsonPermissionStatus.Allow;
            });

            DataTable roles = new ProfilesPage(authorization.Object).FilterProfilesForPermissionsUser(
                new ArrayList { sales, audit, hr }, AuthorizationObjectType.Role, new ArrayList { "Name", "DisplayName", "unused", "Type" });

            // Id comes first, followed by the requested columns except "unused", in the order they
            // were requested.
            Assert.Equal(new[] { "Id", "Name", "DisplayName", "Type" }, roles.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            var row = Assert.Single(roles.Rows.Cast<DataRow>());
            // Only sales remains, with its cells compared in the column order asserted above.
            Assert.Equal(new object[] { sales.GuidRole.ToString(), sales.GuidRole.ToString(), "Sales", sales.GuidRole.ToString() }, row.ItemArray);
        }

        /// <summary>The profiles page of a signed-in administrator.</summary>
        private sealed class ProfilesPage : CProfilesAdminSearch
        {
            private readonly IBLAuthorization _authorization;

            public ProfilesPage(IBLAuthorization authorization)
            {
                _authorization = authorization;
            }

            /// <summary>
            /// The page returns the given authorization in place of the one it would otherwise use.
            /// </summary>
            public override IBLAuthorization oBLAuthorization => _authorization;

            public override PrireNor.BL.User.CUser oUser { get; } = new PrireNor.BL.User.CUser();
        }
    }
}
