using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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
    /// The schema dictionary entities (ATTRIB/ENTITY) as 033's persistence layer maps and queries
    /// them, and the mapping node rule that picks a function type.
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

        // Job: the entity dictionary. Attribute maps to ATTRIB; a filter through its Entity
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
