using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Antlr.Runtime;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.ManagerVOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.Implementations;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Util.Mapping;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Exceptions;
using Vision.DA;
using Vision.Defs;
using Xunit;

namespace PrireNor.PL.Entities.Tests
{
    /// <summary>
    /// The data source 106's persistence manager calls by reflection instead of a database.
    /// </summary>
    public class EntityRows
    {
        public readonly List<string> Calls = new List<string>();
        public DataTable Rows = new DataTable("VALUES");

        public DataRow GetRowByPrimaryKey(string table, int id, int mode)
        {
            Calls.Add(table + "#" + id);
            return Rows.Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToInt32(r[0]) == id);
        }
    }

    public class EntityMappingTests
    {
        private static EntityRows Source()
        {
            var source = new EntityRows();
            foreach (string column in new[] { "idEnt", "guidEnt", "entName" })
                source.Rows.Columns.Add(column, typeof(object));
            return source;
        }

        // Entity job: 002's Entity is loaded by id through 106's engine as the program does
        // (Load<Entity>): its mapping gives table Entity and the basic columns idEnt, guidEnt,
        // entName, which fill the implementation object; on SQL Server the load reaches the client.
        [Fact]
        public void EntityLoad_UsesTheEntityMapping_AndReachesTheProvider()
        {
            Guid guid = Guid.NewGuid();
            EntityRows source = Source();
            source.Rows.Rows.Add(7, guid.ToString(), "Customer");

            Entity entity = new VisionPersistenceManager((object)source).Load<Entity>(7);

            Assert.IsType<EntityImpl>(entity);
            Assert.Equal(new object[] { 7, guid, "Customer" }, new object[] { entity.Id, entity.Guid, entity.Name });
            Assert.Equal(new[] { "Entity#7" }, source.Calls);

            var sql = new VisionPersistenceManager(new CConfiguration(EProviderType.MSSqlClient,
                "Data Source=127.0.0.1,1;Initial Catalog=BPM;User ID=app;Connect Timeout=1;Pooling=false;Password=pw"));
            var ex = Assert.Throws<DatabaseOperationException>(() => sql.Load<Entity>(7));
            var chain = new List<Type>();
            for (Exception e = ex; e != null; e = e.InnerException) chain.Add(e.GetType());
            Assert.Contains(typeof(System.Data.SqlClient.SqlException), chain);
        }

        // Error path: an entity id that is not stored throws the engine's not-found exception, or
        // gives null when the caller asks for no exception.
        [Fact]
        public void EntityLoad_UnknownId_ThrowsOrGivesNull()
        {
            var manager = new VisionPersistenceManager((object)Source());

            Assert.Throws<InstanceNotFoundException>(() => manager.Load<Entity>(9));
            Assert.Null(manager.Load<Entity>(9, false));
        }

        // Complex xpath job: a condition with a comparison, an IN list and IS NOT NULL is parsed
        // into the operator tree and written back in the same form.
        [Fact]
        public void ComplexXPath_ParsesComparisonAndIn()
        {
            var errors = new AdviseDictionary();
            INode root;

            bool parsed = XPathComplexHelper.TryParsing("id = 5 and (id in (1, 2) OR id is  not null)", null, null, null, null, null, errors, null, out root);

            Assert.True(parsed);
            var and = Assert.IsType<BinaryOperatorNode>(root.Children.Single());
            Assert.Equal(BinaryOperatorType.LogicalAnd, and.OperatorType);
            var equals = Assert.IsType<BinaryOperatorNode>(and.LeftOperand);
            Assert.Equal(BinaryOperatorType.Equals, equals.OperatorType);
            Assert.Equal("id", Assert.IsType<XPathNode>(equals.LeftOperand).Items.Single().ValueItem);
            Assert.Equal(SimpleDataType.Number, Assert.IsType<SimpleDataNode>(equals.RightOperand).Type);
            var or = Assert.IsType<BinaryOperatorNode>(Assert.IsType<ParenthesesNode>(and.RightOperand).Children.Single());
            var inList = Assert.IsType<NAryOperatorNode>(or.LeftOperand);
            Assert.Equal(NAryOperatorType.InExpr, inList.OperatorType);
            Assert.Equal(new[] { "1", "2" }, inList.RightOperandList.Cast<SimpleDataNode>().Select(n => n.Value));
            Assert.Equal(UnaryOperatorType.IsNotNull, Assert.IsType<UnaryOperatorNode>(or.RightOperand).OperatorType);
            Assert.Equal("id = 5 and (id in (1,2) OR id is not null )", XPathComplexHelper.ToString(root));
            Assert.Equal(0, errors.Count);
        }

        // Grammar error path: a malformed xpath stops the parser with the offending token (an
        // unclosed IN list ends at EOF), and an unknown character stops the lexer at its position.
        [Fact]
        public void ComplexXPath_MalformedXPath_IsAGrammarError()
        {
            var unclosed = Assert.ThrowsAny<RecognitionException>(() => Parse("id in (1, 2"));
            Assert.Equal(TokenTypes.EndOfFile, unclosed.Token.Type);

            var badChar = Assert.ThrowsAny<RecognitionException>(() => Parse("id = #"));
            Assert.Null(badChar.Token);
            Assert.Equal(5, badChar.CharPositionInLine);
        }

        // TryParsing does not throw on a malformed xpath: it answers false with the part's parsing
        // message (PrirenorObjectsErrorMessages) naming the xpath.
        [Fact]
        public void ComplexXPath_TryParsingAMalformedXPath_ReportsTheParsingError()
        {
            var errors = new AdviseDictionary();
            INode root;

            Assert.False(XPathComplexHelper.TryParsing("id in (1, 2", null, null, null, null, null, errors, null, out root));

            Assert.Equal("There was an error while parsing the xpath complex xml: id in (1, 2", errors.Values.Single().Name);
        }

        // Saving a value object that kept the raw text after a failed parse (complex xpath) or a
        // missing context entity (filter) writes that text back instead of an empty one.
        [Fact]
        public void XPathValueObjects_KeptRawText_IsWrittenBack()
        {
            var complex = new XPathComplexWrapper("id in (1, 2", null, null, null, (Entity)null);
            Assert.True(complex.ValueObject.IsParsedWithErrors);
            Assert.Equal("id in (1, 2", new XPathComplexManagerVO().Serialize(complex.ValueObject));

            var filter = new XPathFilterWrapper("id = 5", null, null, null, (Entity)null);
            Assert.True(filter.ValueObject.IsParsedWithErrors);
            Assert.Equal("id = 5", new XPathFilterManagerVO().Serialize(filter.ValueObject));
        }

        // Mapping job: a Float value is typed xsd decimal, like the other fractional types, so a
        // value such as 1.5 is not typed as an integer.
        [Fact]
        public void MappingXsdType_Float_IsDecimal()
        {
            Assert.Equal("decimal", MappingUtil.GetXsdType(EDataType.Float));
            Assert.Equal("xs:integer", MappingUtil.GetXsdType(EDataType.Int, "xs:"));
        }

        private static object Parse(string xpath)
        {
            var tokens = new CommonTokenStream(new PrirenorComplexXPathLexer(new ANTLRStringStream(xpath)));
            return new PrirenorComplexXPathParser(tokens).main().Tree;
        }
    }
}
