using System.Linq;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Operations;
using PrireNor.Web.Services.Rest.CaseSecurity.Facade;
using PrireNor.Web.Services.Rest.CaseSecurity.Model;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// Case security: revoking a user's access to the private cases of a process counts the cases
    /// and removes the user from their access lists (the facade's Queries), in one transaction.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeCaseSecurityTests
    {
        [Fact]
        public void RevokingAProcessRemovesTheUserFromItsCasesAccess()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            db.Answer = s => s.Sql.StartsWith("SELECT DISTINCT c.idCase") ? FakeDatabase.Table("idCase", new object[] { 12 }, new object[] { 13 }) : null;
            var operations = new Fake<IOperationFacade>().On("StartOperationStatus", a => null).On("UpdateOperationStatus", a => 1);
            var facade = FacadeSeams.Create<ICaseSecurityHandlerFacade>("PrireNor.Web.Services.Rest.ApplicationHandler.Facade.CaseSecurityHandlerFacade",
                operations.Object);

            var response = facade.RevokePermissionsProcess(new Fake<ICredential>().Object, new RevokeRequest { IdUserSource = 7 }, 3);

            Assert.True(response.Status, response.Message);
            Assert.Equal(2, response.QuantityModifiedCases);
            var revoke = db.Statements.Last().Sql;
            Assert.Contains("DELETE FROM BACASEACCESS WHERE idUser = 7", revoke);
            Assert.Contains("DELETE FROM BACASEACCESSOPEN WHERE idUser = 7", revoke);
            Assert.Contains("w.idWfClass = 3", revoke);
        }
    }
}
