/*
 * Drives a full task-page render over the fake database. Each statement the model and entity
 * manager issue is matched by substring and answered with a scalar, a table or rows. Together
 * these describe one process entity, Claims, with its Amount attribute, and work item 20 of task
 * 8, whose form 5 has two renders. The model facade builds the page model from a request for case
 * 10 and work item 20, and the context factory wraps it in an XML context. The render engine then
 * writes the buffer that the test parses. Assertions cover both that XML and the recorded
 * statements.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using PrireNor.Render.Model;
using PrireNor.Render.View;
using Xunit;
using static FakeDatabase;

namespace PrireNor.Render.View.Tests
{
    /// <summary>
    /// A task's page. The model facade reads the form of the work item's task with the case's
    /// values (122's CItem) and the XML render engine writes it.
    /// </summary>
    public class TaskPageTests
    {
        /// <summary>
        /// The fake database is a shared instance; the test resets it before installing its own
        /// services and answers.
        /// </summary>
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        [Fact]
        public void The_page_of_a_work_item_is_its_tasks_form_with_the_cases_values()
        {
            _db.Reset();
            _db.Locate();
            // The entity data access reads its environment from a private static field, which is
            // set here by reflection to a production environment with id 1. The connection is
            // reset after that field is set.
            var environment = new Fake<PrireNor.Defs.BAEnvironment.IBusinessEnvironmentService>()
                .On("GetCurrentEnvironment", a => new PrireNor.Defs.BAEnvironment.BusinessEnvironment(1, "Production", PrireNor.Defs.EnvironmentType.PRODUCTION, true)).Object;
            typeof(PrireNor.EntityManager.DA.CEntityDA).GetField("BusinessEnvironmentService", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, environment);
            PrireNor.EntityManager.DA.CEntityDA.ResetConnection();
            // The entity manager's attribute types and business keys, as the application registers them.
            var injector = new Prirenor.DependencyInjector.SimpleInjectorImplementation();
            // The two services are resolved from the real module and placed in the fake database's
            // services, where the entity manager looks them up.
            new PrireNor.EntityManager.EntityManagerServicesModule().Configure(injector);
            foreach (var service in new[] { typeof(PrireNor.EntityManager.MD.IAttributeTypeManager), typeof(PrireNor.EntityManager.IBusinessKeyServiceLocatorWrapper) })
                _db.Services[service] = injector.Resolve(service);
            // The first matching substring wins. The case query yields 3, the task's form id 5,
            // the application name Claims, the entity id by name 1, and any count 0; anything else
            // yields null.
            _db.Scalar = s => s.Sql.Contains("FROM WFCASE WHERE idCase") ? 3 : s.Sql.Contains("SELECT idForm FROM TASK") ? 5 : s.Sql.Contains("APPLICATION.appName") ? "Claims"
                : s.Sql.Contains("upper(entName)") ? 1 : s.Sql.Contains("COUNT(") ? (object)0 : null;
            // The entity's source table Claims and its surrogate key idClaims are what the FROM
            // Claims answer below keys on, with Amount as the display attribute.
            var entity = Row("idEnt", 1, "entName", "Claims", "entDisplayName", "Claims", "entType", 0, "entSrc", "Claims", "entEKSrc", "Claims", "entSrcType", 1,
                "entReplicated", 0, "entSurrogateKey", "idClaims", "entDisplayAttrib", "Amount", "guidEnt", Guid.NewGuid(), "entContentType", 0, "entAdministrable", 1, "entLogged", 0);
            // The attributes are id -1, the identity key idClaims, and id 11, the int column
            // claAmount; the business-key row below points at 11.
            var attributes = new[] {
                Row("idAttrib", -1, "attribName", "idClaims", "attribSrc", "idClaims", "idEnt", 1, "DATA_TYPE", "int", "IDENTITY_SEED", 1, "guidAttrib", Guid.NewGuid()),
                Row("idAttrib", 11, "attribName", "Amount", "attribDisplayName", "Amount", "attribSrc", "claAmount", "idEnt", 1, "attribType", (int)Prirenor.DA.Defs.EAttributeType.Int,
                    "attribAttributeType", (int)Prirenor.DA.Defs.EAttributeType.Int, "CHARACTER_MAXIMUM_LENGTH", 0, "attribDisplayOrder", 11, "attribExclExtSrc", 0, "attribAutoExtSrc", 0,
                    "automapped", false, "dplyAttrib", 1, "guidAttrib", Guid.NewGuid()) };
            // The work item 20 is of task 8, whose form 5 shows the claim's amount, and its approval in a group.
            _db.Services[typeof(PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog)] = new Fake<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>().On("GetStringMetadata", a => a[3]).Object;
            // The chain is tested top to bottom, so order matters: FROM ENTITY is a substring of
            // FROM ENTITYBIZKEY, so the biz-key test must come first. Render 1 (type 1) shows
            // attribute 11 as Claimed amount. Render 2 (type 5) shows Approved inside group 3. The
            // validation row ties message id 4 to render 1. Empty behaviour, action and target
            // tables mean none exist. The claims query returns row 10 with amount 250 only when
            // @idClaims is an int, and otherwise returns the columns alone.
            _db.Answer = s =>
                s.Sql.Contains("VWBA_WFE_WORKITEM") ? Table("idWorkItem idTask", new object[] { 20L, 8 }) :
                s.Sql.Contains("FROM FORM WHERE FORM.idForm") ? Table("idForm frmDisplayName frmPromptUsrConf", new object[] { 5, "Review", 1 }) :
                s.Sql.Contains("SELECT RENDER.*") ? Rows(s.Sql,
                    Row("idRender", 1, "idAttrib", 11, "rdrType", 1, "rdrDisplayName", "Claimed amount", "attribName", "Amount", "attribSrc", "claAmount", "attribType", 2, "rdrLabelAlign", 2, "rdrValueAlign", 1),
                    Row("idRender", 2, "idAttrib", 12, "rdrType", 5, "attribDisplayName", "Approved", "attribName", "Approved", "attribSrc", "claApproved", "idRenderGroup", 3, "rdrGrpDisplayName", "Decision",
                        "guidRdrEditable", "7d0c4d2e-3b6a-4f51-9a7e-000000000001", "rdrLabelAlign", 2, "rdrValueAlign", 1)) :
                s.Sql.Contains("RENDERVALIDATION.*") ? Table("idRenderValidation idRender rdrValExpression rdrValMessage", new object[] { 4, 1, "Amount <= 0", "The amount must be positive" }) :
                s.Sql.Contains("RENDERBEHAVIOUR.*") ? Table("idRenderBehaviour idRender rdrBvrExpression rdrBvrCommand rdrBvrResetAppearance") :
                s.Sql.Contains("RENDERACTIONTARGET.*") ? Table("idRenderAction rdrActTgtPath idGroup rdrActTgtCommand") :
                s.Sql.Contains("RENDERACTION.*") ? Table("idRenderAction idRender rdrActExpression rdrActResetAppearance") :
                s.Sql.Contains("FROM ATTRIB") || s.Sql.Contains("VWBA_ATTRIB") ? Rows(s.Sql, attributes) :
                s.Sql.Contains("FROM ENTITYBIZKEY") ? Rows(s.Sql, Row("idEntityBizKey", 1, "idEnt", 1, "idAttrib", 11)) :
                s.Sql.Contains("FROM ENTITY") ? Rows(s.Sql, entity) :
                // The claim's row; asked with no key, its columns only (the entity's schema).
                s.Sql.Contains("FROM Claims WITH (NOLOCK)") ? (s.Parameters["@idClaims"] is int ? Table("idClaims claAmount finalEnt", new object[] { 10, 250, 1 }) : Table("idClaims claAmount finalEnt")) :
                s.Sql.Contains("FROM Claims_Closed WITH (NOLOCK)") ? Table("idClaims claAmount finalEnt") :
                Rows(s.Sql);

            var request = new RequestInfo { IdCase = 10, IdWorkitem = 20 };
            // The model facade is called with a null first argument; the request alone carries the
            // case and work item.
            var context = new ContextFactory().GetXMLContext(request, new ModelFacade().ProcessRequest(null, request));
            new RenderEngine(RenderingType.XML).Render(context);

            // The buffer is XML whose root holds one Form element for the task's form.
            XElement form = XElement.Parse(context.GetBuffer()).Element("Form");
            // Task 8 from the work-item answer is the @idTask of the form lookup, so the form is
            // chosen through the work item's task.
            Assert.Equal(8, _db.Statements.Single(x => x.Sql.StartsWith("SELECT idForm FROM TASK")).Parameters["@idTask"]);
            // RenderId is the form id 5 returned by the task's form scalar.
            Assert.Equal("5", (string)form.Attribute("RenderId"));
            XElement amount = form.Element("Text");
            // Render 1 becomes a Text element: DisplayName comes from rdrDisplayName and XPath
            // from attribName.
            Assert.Equal(new[] { "Claimed amount", "Amount" }, new[] { "DisplayName", "XPath" }.Select(a => (string)amount.Attribute(a)));
            // The case's row of its process entity is read (under this fake database the entity
            // manager's table of it comes back without the attribute's value).
            Assert.Contains(_db.Statements, x => x.Sql.Contains("FROM Claims WITH (NOLOCK)") && x.Parameters["@idClaims"] is int id && id == 10);
            // The validation row for render 1 is nested under its Text element as a client
            // validation carrying the row's message.
            Assert.Equal("The amount must be positive", (string)amount.Element("ClientValidations").Element("ClientValidation").Attribute("Message"));
            // Render 2's idRenderGroup 3 becomes a Group; its Check takes DisplayName from
            // attribDisplayName, because that row has no rdrDisplayName.
            XElement decision = form.Element("Group");
            Assert.Equal("3", (string)decision.Attribute("IdGroup"));
            Assert.Equal("Approved", (string)decision.Element("Check").Attribute("DisplayName"));
        }
    }
}
