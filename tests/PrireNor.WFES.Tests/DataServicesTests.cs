using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using PrireNor.Defs;
using PrireNor.Interop.Tests;
using PrireNor.PAL;
using Prirenor.BusinessEntities.Entities;
using Prirenor.BusinessEntities.Systems;
using Prirenor.Persistence.Reflection;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Rules;
using PrireNor.Web.Interfaces.Interop;
using PrireNor.Web.Interfaces.MappingComponent;
using PrireNor.Web.Interfaces.MappingComponent.Model;
using PrireNor.WFES.Alerts.Util;
using PrireNor.WFES.Connectors.DataServices;
using PrireNor.WFES.DA;
using PrireNor.WFES.Interfaces;
using PrireNor.WFES.Interfaces.DataServices;
using PrireNor.WFES.Interfaces.Model;
using Vision.Web.Integration.SAPConnector.SAPClasses.VOs;
using Xunit;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// Data the engine hands on: the JSON a SAP reply becomes for the mapping, the JSON a REST
    /// reply becomes for the output parameters, the calls an interface instance makes, the stored
    /// assignment count of a user, the default user of a process class and the users of an
    /// alarm's recipient set.
    /// </summary>
    [Collection("Settings")]
    public class DataServicesTests
    {
        private static object Create(string typeName, params object[] args) =>
            Activator.CreateInstance(typeof(CAssignationCountDA).Assembly.GetType(typeName), args);

        // A Windows path and a text with quotes, once as a plain value and once as a table cell,
        // come back from the JSON as they were sent.
        [Fact]
        public void SapValuesWithQuotesAndBackslashesStayWholeInTheMappingJson()
        {
            const string path = @"C:\exports\""new""";
            const string note = "say \"hi\" \\ bye";
            var rows = new DataTable();
            rows.Columns.Add("NOTE");
            rows.Rows.Add(note);
            var values = new List<SAPParameterValue>
            {
                new SAPParameterValue { FunctionElement = new FunctionElement { Name = "PATH" }, Value = path },
                new SAPParameterValue { FunctionElement = new FunctionElement { Name = "ROW" }, Value = rows },
            };

            var handler = (IDataHandler)Create("PrireNor.WFES.Connectors.DataServices.DataHandler");
            var json = JObject.Parse(handler.BuildJsonForMappingControl(values));

            Assert.Equal(path, (string)json["ELEMENTS"]["PATH"]);
            Assert.Equal(note, (string)json["ELEMENTS"]["ROW"]["NOTE"]);
        }

        public class Item
        {
            public string Code { get; set; }
            public int Amount { get; set; }
        }

        // Version56 serializes a list to a JSON array; the whole array text is the value of the
        // first output parameter.
        [Fact]
        public void AListInAVersion56ReplyBecomesAnArrayUnderTheOutputParameter()
        {
            var outputs = new List<InterfaceParam> { new InterfaceParam { Name = "Items", Direction = EInterfaceParamDirection.Output } };
            var reply = new Dictionary<string, object> { { "Result", new List<Item> { new Item { Code = "A1", Amount = 3 }, new Item { Code = "B2", Amount = 5 } } } };

            var converter = (IObjectsToJSON)Create("PrireNor.WFES.Interfaces.DataServices.ObjectsToJSON", new object[] { null });
            var json = JObject.Parse(converter.Invoke(reply, outputs, MappingVersion.Version56));

            var items = JArray.Parse((string)json["Items"]);
            Assert.Equal(2, items.Count);
            Assert.Equal("B2", (string)items[1]["Code"]);
        }

        // An empty list in a Version56 reply adds nothing and the values around it are kept: the
        // whole reply used to come back as an empty object.
        [Fact]
        public void AnEmptyListInAVersion56ReplyKeepsTheOtherValues()
        {
            var outputs = new List<InterfaceParam>
            {
                new InterfaceParam { Name = "Total", Direction = EInterfaceParamDirection.Output },
                new InterfaceParam { Name = "Name", Direction = EInterfaceParamDirection.Output },
            };
            var reply = new Dictionary<string, object> { { "Total", 12 }, { "Codes", new string[0] }, { "Name", "A1" } };

            var converter = (IObjectsToJSON)Create("PrireNor.WFES.Interfaces.DataServices.ObjectsToJSON", new object[] { null });
            var json = JObject.Parse(converter.Invoke(reply, outputs, MappingVersion.Version56));

            Assert.Equal(12, (int)json["Total"]);
            Assert.Equal("A1", (string)json["Name"]);
        }

        // An interface instance without parameters, run the legacy way, calls its REST service
        // once: executeInterface called itself until the stack overflowed.
        [Fact]
        public void AnInterfaceWithoutParametersCallsItsServiceOnce()
        {
            FakeDatabase.Instance.Reset();
            using (var service = new LocalServer(r => LocalServer.Answer(200, "<reply/>", "text/xml")))
            {
                var instance = new CInterfaceInstance { RESTServiceURL = "orders", RESTMethod = "GET", Interface = new CInterface { WebServiceType = WebServiceType.REST, WSUrl = service.Url, Timeout = "30" } };

                new CInterfacesManager().executeInterface("41", false, new Fake<IScopeable>().Object, null, instance);

                Assert.Equal("GET /orders", string.Join(" | ", service.Requests.Select(r => r.Method + " " + r.Path)));
            }
        }

        // Two runs of a cached interface instance each send their own query value (42, then
        // 43): the first run rewrote the cached parameter, so the second one sent 42 again.
        [Fact]
        public void EachRunOfAnInterfaceSendsItsOwnQueryValue()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Answer = s => s.Sql.Contains("FROM ENTITY") ? FakeDatabase.Rows("SELECT " + ReflectionUtil.Instance.GetAllColumns(typeof(Entity)) + " FROM ENTITY", FakeDatabase.Row("idEnt", 5, "guidEnt", Guid.NewGuid(), "entName", "Order")) : null;
            var instanceGuid = Guid.NewGuid();
            var instance = new InterfaceInstance
            {
                Restmethod = "GET", Method = "GET", Restserviceurl = "orders",
                OutputMappingVersion = MappingVersion.Version02, OutputMappingRef = new JsonObjectRef { Baref = new PrirenorJsonObjectRef { Id = Guid.NewGuid() } },
                QueryParamsMappingRef = new JsonObjectRef { Baref = new PrirenorJsonObjectRef { Id = Guid.NewGuid() } },
                Interface = new Interface { Interfacetype = InterfaceType.Rest, Contenttype = "application/json", Environment = new InterfaceEnvironment() },
            };
            instance.Interface.Environment.Environments.Add(new InternalInterfaceEnviroment { Url = "http://erp.example/", Security = new InterfaceSecurity() });
            instance.Serviceparams.Add(new InterfaceParam { Name = "id", Direction = EInterfaceParamDirection.Unknow, ConstantValue = "Out" });
            var queryValue = 41;
            var sent = new List<string>();
            var scope = new Fake<IScopeable>().On("getBaseEntity", a => new Fake<IBaseEntity>().On("getIdEnt", b => 5).Object);
            var manager = new InterfaceManager(
                new Fake<IInterfaceDataLoader>().On("LoadInterfaceInstanceData", a => instance).Object, null, null, null, null,
                new Fake<IInterfaceErrorsChecker>().Object,
                new Fake<IRestInvokatorManager>().On("Invoke", a => { sent.Add(((InterfaceInstance)a[1]).Serviceparams.Single().ConstantValue); return "{}"; }).Object,
                null, null, null,
                new Fake<IMappingController>().On("ExtractFromPrirenor", a => "{ QueryParams: { id: '" + ++queryValue + "' } }").Object,
                null,
                new Fake<IBusinessEnvironmentService>().On("GetCurrentEnvironment", a => new BusinessEnvironment(1, "Dev", default(EnvironmentType), true)).Object,
                new Fake<IInteropSoapTraceFacade>().Object);

            manager.Invoke(new InterfaceManagerDataModel { GuidInterfaceInstance = instanceGuid.ToString(), Scopeable = scope.Object, ContextXPath = string.Empty });
            manager.Invoke(new InterfaceManagerDataModel { GuidInterfaceInstance = instanceGuid.ToString(), Scopeable = scope.Object, ContextXPath = string.Empty });

            Assert.Equal(new[] { "Out:____42", "Out:____43" }, sent);
        }

        // A user with no count row yet (none after a synchronization when he had no work) gets
        // one holding the change; a user with a row only has it updated.
        [Fact]
        public void ANewAssignmentCountsForAUserWithoutACountRow()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Scalar = s => s.Sql.Contains("COUNT(*) FROM USERASSIGNCOUNT") ? (object)((int)s.Parameters["@idUser"] == 7 ? 0 : 1) : null;

            CAssignationCountDA.PersistAssignationCount(7, 1);
            CAssignationCountDA.PersistAssignationCount(8, 2);

            var insert = Assert.Single(db.Statements, s => s.Sql.StartsWith("INSERT INTO USERASSIGNCOUNT"));
            Assert.Equal(7, insert.Parameters["@idUser"]);
            Assert.Equal(1, insert.Parameters["@userAssignCount"]);
            Assert.Equal(2, db.Statements.FindAll(s => s.Sql.Contains("SET UserAssignCount = UserAssignCount +")).Count);
        }

        // Organization 1 has user 5 as the default of process class 6; setting user 9 for
        // organization 2 stores a row of its own: the lookup ignored the organization, found
        // organization 1's row and ran an update that matched nothing.
        [Fact]
        public void ADefaultUserIsStoredForItsOwnOrganization()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Answer = s => s.Sql.Contains("from BAUSERDEFAULTWFCLASS") && !(s.Parameters.TryGetValue("@idOrganization", out var org) && (int)org != 1)
                ? FakeDatabase.Table("idUser idWfClass", new object[] { 5, 6 }) : null;

            new CProcessManagerDA().setDefaultAssignationUserToProcess(6, 9, 2);

            var insert = Assert.Single(db.Statements, s => s.Sql.Contains("INSERT INTO BAUSERDEFAULTWFCLASS"));
            Assert.Contains("VALUES (9,6, 2)", insert.Sql);
        }

        // An alarm's recipient set of role 4 whose rule finds no users holds nobody: the set
        // used to lose the rule's filter and hold every user of the role (5 and 6).
        [Fact]
        public void ARecipientSetWhoseRuleFindsNoUsersHoldsNobody()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Answer = s =>
            {
                if (s.Sql.Contains("FROM ALARMRECIPIENT"))
                    return FakeDatabase.Table("idAlarmRecipient idRole idSkill idPosition idArea idLocation guidRule include", new object[] { 1, 4, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, true });
                var ids = System.Text.RegularExpressions.Regex.Match(s.Sql, @"WFUSER\.idUser\s+IN \(([\d,]+)\)");
                return FakeDatabase.Table("idUser", new[] { 5, 6 }.Where(u => !ids.Success || ids.Groups[1].Value.Split(',').Contains(u.ToString())).Select(u => new object[] { u }).ToArray());
            };
            var recipients = new CUserSetCollection("ALARMRECIPIENT", "idAlarm", 3);
            typeof(CUserSet).GetField("rule", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(recipients[0],
                new Fake<IRule>().On("get_RuleGuid", a => (Guid?)Guid.NewGuid()).On("processRule", a => new ArrayList()).Object);

            Assert.Empty(recipients.getArrayListUserIds());
        }
    }
}
