using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Prirenor.BusinessEntities.Integration;
using Prirenor.BusinessEntities.Mapping;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Persistence;
using Prirenor.Persistence.Exceptions;
using Prirenor.Persistence.Format;
using Prirenor.Persistence.Join;
using Prirenor.Persistence.Parameter;
using Prirenor.Persistence.Reflection;
using Prirenor.Settings;
using Xunit;
using Attribute = Prirenor.BusinessEntities.Entities.Attribute;

namespace PrireNor.BusinessEntities.Tests
{
    /// <summary>
    /// The schema dictionary entities (ATTRIB/ENTITY) and the interface XSLs as 033's persistence
    /// layer maps and queries them, and the mapping tree's nodes.
    /// </summary>
    public class BusinessEntitiesTests : IDisposable
    {
        private static readonly ReflectionUtil Mapping = ReflectionUtil.Instance;

        public BusinessEntitiesTests()
        {
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new Hashtable { { "PROVIDERTYPE", "Oracle" }, { "DSNDB", "Data Source=orcl;User ID=app;Password=pw" } });
            CConfiguration.Reset();
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
            CConfiguration.Reset();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
        }

        // The entity dictionary. Attribute maps to ATTRIB; a filter through its Entity
        // association becomes a join to ENTITY with typed parameters, and the query reaches the
        // provider (the Oracle stand-in, which cannot connect).
        [Fact]
        public void Attribute_MapsToAttribTable_AndQueryJoinsItsEntity()
        {
            Type t = typeof(Attribute);
            Assert.Equal("ATTRIB", Mapping.GetTableName(t));
            Assert.Equal("idAttrib", Mapping.GetKeyColumn(t));
            Assert.True(Mapping.IsIdentity(t));

            List<VisionParameter> ps = null;
            Mapping.ParseWhereFilter(t, "Entity.Name = 'Customer' AND Type = 15", CultureInfo.InvariantCulture,
                out string where, out List<VisionJoinInfo> from, ref ps);
            Assert.Equal("ATTRIB a LEFT OUTER JOIN ENTITY b ON b.idEnt = a.idEnt ", FormatUtil.GetFromClause(from));
            Assert.Contains("b.entName", where);
            Assert.Contains("a.attribType", where);
            Assert.Equal("Customer", ps.Single(p => p.ParameterName == "@entName").Value);

            var ex = Assert.Throws<DatabaseOperationException>(() =>
                PersistenceManagerFactory.CreatePersistenceManager().Query<Attribute>("Name = 'Amount'"));
            Assert.Contains("FROM ATTRIB a", ex.Message);
        }

        // An attribute's rules (EntitiesDataFacade.GetAttributesByCalculationRule and
        // ...ByConstraintRule): its rule ids are columns, and a rule association joins BIZRULE
        // on idRule.
        [Fact]
        public void Attribute_RuleAssociationsJoinOnTheRuleIds()
        {
            List<VisionParameter> ps = null;
            Mapping.ParseWhereFilter(typeof(Attribute), "CalculationRule.Name = 'Total' AND IdConstraintRule = 3", CultureInfo.InvariantCulture,
                out string where, out List<VisionJoinInfo> from, ref ps);
            Assert.Equal("ATTRIB a LEFT OUTER JOIN BIZRULE b ON b.idRule = a.idCalcRule ", FormatUtil.GetFromClause(from));
            Assert.Contains("a.idConstraintRule", where);

            ps = null;
            Mapping.ParseWhereFilter(typeof(global::PrireNor.BusinessEntities.Entities.Attribute), "ConstraintRule.Name = 'Total'", CultureInfo.InvariantCulture,
                out where, out from, ref ps);
            Assert.Equal("ATTRIB a LEFT OUTER JOIN BIZRULE b ON b.idRule = a.idConstraintRule ", FormatUtil.GetFromClause(from));
        }

        // A document-management repository's parameter values are the rows that name it.
        [Fact]
        public void ECMRepository_ParameterValuesJoinOnTheirRepository()
        {
            List<VisionParameter> ps = null;
            Mapping.ParseWhereFilter(typeof(global::PrireNor.BusinessEntities.ECM.ECMRepository), "ParameterValues.ParameterValue = 'x'", CultureInfo.InvariantCulture,
                out string where, out List<VisionJoinInfo> from, ref ps);
            Assert.Equal("BAECMREPOSITORY a LEFT OUTER JOIN BAECMREPPARAMETERVALUE b ON b.idBAECMRepository = a.idBAECMRepository ", FormatUtil.GetFromClause(from));
        }

        // A form control's render kind keeps its own name: the query cascading combo and the user
        // text control (031's XML view names a control's node after it).
        [Fact]
        public void RenderType_CascadingComboAndUserTextKeepTheirNames()
        {
            Assert.Equal("QueryCascadingCombo", Prirenor.BusinessEntities.Forms.RenderType.QueryCascadingCombo.ToString());
            Assert.Equal("Usertext", Prirenor.BusinessEntities.Forms.RenderType.Usertext.ToString());
            Assert.Equal("QueryCascadingCombo", global::PrireNor.BusinessEntities.Forms.RenderType.QueryCascadingCombo.ToString());
            Assert.Equal("Usertext", global::PrireNor.BusinessEntities.Forms.RenderType.Usertext.ToString());
        }

        // Deleting an interface instance deletes its XSLs through their parameters
        // (IntegrationDataFacade.DeleteInterfaceInstance); an input parameter names its XSL in
        // idEntitySchemaXslIn, as an output parameter does in idEntitySchemaXslOut.
        [Fact]
        public void EntitySchemaXsl_InputParametersJoinOnTheXslTheyName()
        {
            List<VisionParameter> ps = null;
            Mapping.ParseWhereFilter(typeof(EntitySchemaXSL), "RelatedInputParameters.IdInterfaceInstance = 5", CultureInfo.InvariantCulture,
                out string where, out List<VisionJoinInfo> from, ref ps);
            Assert.Equal("ENTITYSCHEMAXSL a LEFT OUTER JOIN BAINTERFACEPARAMS b ON b.idEntitySchemaXslIn = a.idEntitySchemaXsl ", FormatUtil.GetFromClause(from));
        }

        // Mapping tree: a node read before it (or its parent) is added under another node
        // reports the path and level from its new root.
        [Fact]
        public void ClassTree_AddingABranchRefreshesThePathsBelowIt()
        {
            var child = new ClassTree("B");
            var grandChild = new ClassTree("C");
            child.Add(grandChild);
            Assert.Equal("B.C", grandChild.Path);
            new ClassTree("A").Add(child);
            Assert.Equal("A.B", child.Path);
            Assert.Equal("A.B.C", grandChild.Path);
            Assert.Equal(2, grandChild.Level);

            var child2 = new global::PrireNor.BusinessEntities.Mapping.ClassTree("B");
            var grandChild2 = new global::PrireNor.BusinessEntities.Mapping.ClassTree("C");
            child2.Add(grandChild2);
            Assert.Equal("B.C", grandChild2.Path);
            new global::PrireNor.BusinessEntities.Mapping.ClassTree("A").Add(child2);
            Assert.Equal("A.B", child2.Path);
            Assert.Equal("A.B.C", grandChild2.Path);
            Assert.Equal(2, grandChild2.Level);
        }

        // Rules: a mapping node's function type follows its operation; both "today" date
        // operations share the TodayDate type and anything unlisted is a common operator.
        [Theory]
        [InlineData(FunctionOperation.BusinessKey, FunctionType.SpecialOperation)]
        [InlineData(FunctionOperation.Constant, FunctionType.Constant)]
        [InlineData(FunctionOperation.TodayDateShort, FunctionType.TodayDate)]
        [InlineData(FunctionOperation.TodayDateLong, FunctionType.TodayDate)]
        [InlineData(FunctionOperation.Concat, FunctionType.CommonOperator)]
        public void TableNode_FunctionTypeFollowsOperation(FunctionOperation operation, FunctionType expected)
        {
            var node = new TableNode(1, "n", TableType.Function) { FunctionOperation = operation };
            Assert.Equal(expected, node.FunctionType);
        }
    }
}
