/*
 * Picks a column builder that fits the attribute's metadata through the factory and lets it
 * produce the aliased SELECT expression. The alias set passed in is added to on every call, so
 * sharing it across one query's columns keeps each new alias unique.
 */
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using PrireNor.Defs.EntityManager.MD;

namespace PrireNor.WFES.Query.Engine
	{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	class AliasColumnBuilder : IAliasColumnBuilder
		{
		private readonly IAliasColumnBuilderFactory _factory;

		public AliasColumnBuilder(IAliasColumnBuilderFactory factory)
			{
			_factory = factory;
			}

		public AliasColumnBuilderRet BuildColumn(IAttributeTypeMD attributeType, IDatabaseConstants dbProperties, string tableAlias, string columnName, string columnAlias,
			HashSet<string> previousAlias)
			{
			var builder = _factory.GetBuilder(attributeType);
			return builder.BuildColumn(dbProperties, tableAlias, columnName, columnAlias, previousAlias);
			}
		}
	}
