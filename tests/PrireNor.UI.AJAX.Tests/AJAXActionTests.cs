/*
 * Runs legacy AJAX actions through AJAXActionManager.GetInstance(site).ExecuteAction, using a
 * TestSite whose database, services and authorization are fakes, then reads the JSONObject the
 * action returns. Each test plugs in either the real business class it exercises (CUserManager,
 * CBLWorkPortal) or a Fake with canned answers. It then checks the JSON fields, the SQL the fake
 * database recorded and the authorization pages that were checked. The failure tests show that an
 * unknown action id throws, a refused authorization stops the action before any service call, and
 * service exceptions come back as error fields in the response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrireNor.BL;
using PrireNor.ContentManager.ExceptionManagement;
using PrireNor.Defs;
using PrireNor.Organization;
using PrireNor.WFES.ExceptionManagement.WFE;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.Rules;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.UtilCommon.JSON;
using Xunit;

namespace PrireNor.UI.AJAX.Tests
{
    /// <summary>The legacy AJAX actions as the page runs them, AJAXActionManager.ExecuteAction(id, request values).</summary>
    public class AJAXActionTests
    {
        /// <summary>
        /// Gets the manager for the given site and passes the request values as the Hashtable the
        /// page would post, so the site's fakes are the only collaborators the action sees.
        /// </summary>
        private static JSONObject Run(TestSite site, int action, Hashtable values) =>
            AJAXActionManager.GetInstance(site).ExecuteAction(action, values);

        /// <summary>
        /// Space-separated column names for the fake WFUSER table. The row in
        /// SearchUser_FindsUsersByNameInTheDirectory gives one value per name in the same order, so
        /// adding a column means adding a value there too.
        /// </summary>
        private const string UserColumns = "idUser guidUser fullName userName domain contactEmail language idArea idLocation enabled idBossUser enabledForAssignation createdCasesSkipAssigRules contactCell contactMessenger baCreatedTime baLastUpdated notifByMessenger offlineForms";

        [Fact]
        public void SearchUser_FindsUsersByNameInTheDirectory()
        {
            var site = TestSite.Start();
            site.UserManager = new CUserManager();
            // Only queries on WFUSER get the one-user table; every other query gets null.
            site.Db.Answer = s => s.Sql.Contains("FROM WFUSER") ? FakeDatabase.Table(UserColumns,
                new object[] { 7, Guid.NewGuid().ToString(), "Ana Ruiz", "aruiz", "corp", "ana@corp", DBNull.Value, DBNull.Value, DBNull.Value, true, DBNull.Value, true, false, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, false, true }) : null;

            var users = Run(site, AJAXActionFactory.SearchUser, new Hashtable { { "username", "ruiz" } }).getJSONArray("users");

            Assert.Equal(1, users.length());
            Assert.Equal(7, users.getJSONObject(0).getInt("id"));
            Assert.Equal("Ana Ruiz", users.getJSONObject(0).getString("fullname"));
            // The search text is wrapped in % on both sides, so "ruiz" matches anywhere in the
            // user name.
            Assert.Equal("%ruiz%", site.Db.Statements.Single(s => s.Sql.Contains("FROM WFUSER")).Parameters["@UserName"]);
            // Exactly one page is checked, RenderActions.
            Assert.Equal(new[] { AuthorizationPages.RenderActions }, site.CheckedPages);
        }

        [Fact]
        public void GetDefinition_QualifiesTheDisplayNameWithItsContext()
        {
            var site = TestSite.Start();
            Guid id = Guid.NewGuid(), idContext = Guid.NewGuid();
            // Only Guid and GuidVocabularyContext matter here; they link the definition to the
            // context the fake returns.
            var definition = new VocabularyDefinition(3, 1, EDefinitionType.Constant, "Age", "Age", "", "", "30", EDataType.Int, EDestinationUse.Get, 0, 2, 0) { Guid = id, GuidVocabularyContext = idContext };
            // The fake answers only this test's exact ids; any other id yields null.
            var policies = new Fake<IBLBusinessPolicy>()
                .On("getVocabularyDefinition", a => (Guid)a[0] == id ? definition : null)
                .On("getVocabularyContext", a => (Guid)a[0] == idContext ? new VocabularyContext(2, "Customer", "Customer", "", 0, "", 1, 0) : null);
            site.BusinessPolicy = policies.Object;

            var json = Run(site, AJAXActionFactory.BP_GetDefinition, new Hashtable { { "idDefinition", id.ToString() } }).getJSONObject("definition");

            Assert.Equal(id.ToString(), json.getString("id"));
            // The display name is the context's name, a dot, then the definition's name.
            Assert.Equal("Customer.Age", json.getString("displayName"));
            Assert.Equal((int)EDataType.Int, json.getInt("dataType"));
            Assert.Equal(new[] { AuthorizationPages.Vocabularies }, site.CheckedPages);
        }

        [Fact]
        public void GetFunction_SendsTheArgumentsWithTheirDefinitionDataTypes()
        {
            var site = TestSite.Start();
            var id = Guid.NewGuid();
            // The arguments carry rule data types, and the response sends them as EDataType
            // values: String becomes VarChar and Double becomes Float.
            var function = new FunctionManagerVO(id, "Max", "Maximum", RuleDataType.Double,
                new List<ArgumentManagerVO> { new ArgumentManagerVO("Text", RuleDataType.String), new ArgumentManagerVO("Limit", RuleDataType.Double) }, false);
            site.Db.Services[typeof(IFunctionManager)] = new Fake<IFunctionManager>().On("getFunction", a => (Guid)a[0] == id ? function : null).Object;

            var json = Run(site, AJAXActionFactory.BP_GetFunction, new Hashtable { { "idFunction", id.ToString() } }).getJSONObject("Function");

            Assert.Equal("Maximum", json.getString("displayName"));
            // numberOfArguments counts the argument list, two here.
            Assert.Equal(2, json.getInt("numberOfArguments"));
            var arguments = json.getJSONArray("arguments");
            Assert.Equal((int)EDataType.VarChar, arguments.getJSONObject(0).getInt("dataType"));
            Assert.Equal((int)EDataType.Float, arguments.getJSONObject(1).getInt("dataType"));
            Assert.Equal("Limit", arguments.getJSONObject(1).getString("displayName"));
        }

        [Fact]
        public void AddCustomFolder_StoresTheCaseAndSendsTheFolderCounter()
        {
            var site = TestSite.Start();
            site.WorkPortal = new CBLWorkPortal();
            // The trailing space in the prefix keeps this answer on the BAWPFOLDER query and off
            // the BAWPFOLDERCASE one. That second query finds nothing, so the case counts as new
            // to the folder.
            site.Db.Answer = s => s.Sql.StartsWith("SELECT * FROM BAWPFOLDER ") ? FakeDatabase.Table("idUser idBAWPParentFolder WPFolderName", new object[] { 5, -1, "Mine" }) : null;
            // Scalar queries on WFCASECL answer 1 and every other scalar answers 2; the counter of
            // 3 asserted below comes from these answers.
            site.Db.Scalar = s => s.Sql.Contains("WFCASECL") ? 1 : 2;

            var json = Run(site, AJAXActionFactory.AddCustomFolderAction, new Hashtable { { "idCase", "40" }, { "idCustomFolder", "9" } });

            // The statement must match character for character, including the missing space before
            // VALUES, so changing its formatting breaks this test.
            Assert.Contains(site.Db.Statements, s => s.Sql == "INSERT INTO BAWPFOLDERCASE (idBAWPFolder,idCase)VALUES(9,40)");
            // An empty message means success; errors come back as bracketed resource keys.
            Assert.Equal("", json.getString("message"));
            Assert.Equal(3, json.getInt("counter"));
            Assert.Equal(9, json.getInt("id"));
        }

        [Theory]
        [InlineData("40", true, "[WPAddCaseErrorRepeated]")]
        [InlineData(null, false, "[WPAddCaseError]")]
        public void AddCustomFolder_ReportsACaseAlreadyThereOrMissing(string idCase, bool alreadyThere, string message)
        {
            var site = TestSite.Start();
            site.WorkPortal = new CBLWorkPortal();
            // && binds tighter than ?:, so the first branch applies only when alreadyThere is
            // true. Otherwise a BAWPFOLDERCASE query falls through to the BAWPFOLDER check, fails
            // it because of the trailing space, and gets null.
            site.Db.Answer = s => s.Sql.StartsWith("SELECT * FROM BAWPFOLDERCASE") && alreadyThere ? FakeDatabase.Table("idBAWPFolder idCase", new object[] { 9, 40 })
                : s.Sql.StartsWith("SELECT * FROM BAWPFOLDER ") ? FakeDatabase.Table("idUser idBAWPParentFolder WPFolderName", new object[] { 5, -1, "Mine" }) : null;
            var values = new Hashtable { { "idCustomFolder", "9" } };
            // The second case leaves the idCase key out entirely rather than sending an empty
            // value.
            if (idCase != null) values["idCase"] = idCase;

            var json = Run(site, AJAXActionFactory.AddCustomFolderAction, values);

            Assert.Equal(message, json.getString("message"));
            // Neither outcome may write the link between folder and case.
            Assert.DoesNotContain(site.Db.Statements, s => s.Sql.StartsWith("INSERT"));
        }

        [Theory]
        [InlineData(false, "1", "")]
        [InlineData(true, "0", "[WPDeleteFolderError]")]
        public void RemoveCustomFolder_DeletesTheFolderOrReportsTheFailure(bool databaseFails, string done, string message)
        {
            var site = TestSite.Start();
            site.WorkPortal = new CBLWorkPortal();
            // Throwing from every query stands in for an unavailable database; when the database
            // works, each statement is recorded and answered with null.
            site.Db.Answer = s => databaseFails ? throw new InvalidOperationException("database down") : null;

            var json = Run(site, AJAXActionFactory.RemoveCustomFolderAction, new Hashtable { { "idCustomFolder", "9" } });

            // The DELETE is recorded only when the database works. done is the text "1" or "0",
            // not a boolean.
            Assert.Equal(!databaseFails, site.Db.Statements.Any(s => s.Sql == "DELETE FROM BAWPFOLDER WHERE idBAWPFolder = 9"));
            Assert.Equal(done, json.getString("done"));
            Assert.Equal(message, json.getString("message"));
        }

        [Fact]
        public void UnknownActionId_IsRefused()
        {
            var site = TestSite.Start();

            // Action id 777 maps to no action, and the exception message names the id.
            var e = Assert.Throws<AJAXActionException>(() => Run(site, 777, new Hashtable()));

            Assert.Contains("777", e.Message);
        }

        [Fact]
        public void RefusedAuthorization_StopsTheActionBeforeItReadsAnything()
        {
            var site = TestSite.Start();
            // Every authorization check throws, standing in for a user without the right to the
            // page.
            site.Authorization.On("CheckUserAuthorization", a => throw new UnauthorizedAccessException());
            var policies = new Fake<IBLBusinessPolicy>();
            site.BusinessPolicy = policies.Object;

            Assert.Throws<UnauthorizedAccessException>(() => Run(site, AJAXActionFactory.BP_GetDefinition, new Hashtable { { "idDefinition", Guid.NewGuid().ToString() } }));

            // No call on the policy fake proves that the authorization check runs before the
            // definition is read.
            Assert.Empty(policies.Calls);
        }

        [Fact]
        public void ResetOverride_OfAnUnknownObjectTypeResetsNothing()
        {
            var site = TestSite.Start();
            var policies = new Fake<IBLBusinessPolicy>();
            site.BusinessPolicy = policies.Object;

            // NoSuchObject matches no object type. The action answers with an error key and
            // refreshPage true, without calling the policy service.
            var json = Run(site, AJAXActionFactory.BP_ResetOverride, new Hashtable { { "objectType", "NoSuchObject" }, { "idObject", Guid.NewGuid().ToString() } });

            Assert.False(json.getBoolean("returnValue"));
            Assert.True(json.getBoolean("refreshPage"));
            Assert.Equal("[BusinessPoliciesAdmin_ResetOverrideERROR]", json.getString("returnMessage"));
            Assert.Empty(policies.Calls);
        }

        [Theory]
        [InlineData("12", "getCurrentAsynchExecution")]
        [InlineData(null, "getCurrentAsynchExecutionOffline")]
        public void AsynchExecution_ReportsAWorkItemFailureAsAnError(string idCase, string lookup)
        {
            var site = TestSite.Start();
            // Only the lookup the case id selects throws: with idCase it is
            // getCurrentAsynchExecution, without it the offline variant.
            var wfes = new Fake<IBLWFES>().On(lookup, a => throw new AsynchWorkitemException());
            site.WFES = wfes.Object;
            var values = new Hashtable { { "idAsynchWorkitem", "88" } };
            if (idCase != null) values["idCase"] = idCase;

            var json = Run(site, AJAXActionFactory.Asynch_GetCurrentExecution, values).getJSONObject("asynchExecution");

            // Calls shows that the action used exactly that lookup and no other.
            Assert.Equal(new[] { lookup }, wfes.Calls);
            // The work-item exception becomes a finished, failed execution: processing is false
            // and error is true.
            Assert.False(json.getBoolean("processing"));
            Assert.True(json.getBoolean("error"));
        }

        [Fact]
        public void ContentManagerDelete_SendsTheContentManagerError()
        {
            var site = TestSite.Start();
            var error = new DuplicateFileNameException("report.pdf");
            site.ContentManager = new Fake<IBLContentManager>().On("deleteFile", a => throw error).Object;
            // The values copy the hidden fields the page posts; deleteFile throws whatever they
            // hold.
            var values = new Hashtable { { "h_idWorkItem", "5" }, { "h_idattrib", "3" }, { "h_idScope", "11" }, { "h_idFileUpload", "21" }, { "h_fileName", "report.pdf" }, { "action", "4000" } };

            var json = Run(site, AJAXActionFactory.CM_DeleteFile, values);

            // The exception's own message travels unchanged in the ERROR field.
            Assert.Equal(error.Message, json.getString("ERROR"));
        }
    }
}
