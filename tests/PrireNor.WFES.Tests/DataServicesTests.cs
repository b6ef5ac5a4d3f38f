using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json.Linq;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.MappingComponent.Model;
using PrireNor.WFES.Connectors.DataServices;
using PrireNor.WFES.DA;
using PrireNor.WFES.Interfaces.DataServices;
using PrireNor.WFES.Interfaces.Model;
using Vision.Web.Integration.SAPConnector.SAPClasses.VOs;
using Xunit;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// Data the engine hands on: the JSON a SAP reply becomes for the mapping, the JSON a REST
    /// reply becomes for the output parameters, and the stored assignment count of a user.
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
    }
}
