/*
 * Guid-based XPath context with optional context entity, scope definition and global context. The
 * two-argument constructor leaves GlobalContext null, the parameterless one leaves all three null,
 * and every value stays settable.
 */
using System;
using Prirenor.RulesAnalysis;

namespace Prirenor.MD.Persistence
{
	public class XpathContext
	{      
		public XpathContext() { }

		public XpathContext(Guid? contextEntity, Guid? scopeDefinition)
		{
			ContextEntity = contextEntity;
			ScopeDefinition = scopeDefinition;
		}

		public XpathContext(Guid? contextEntity, Guid? scopeDefinition, Guid? globalContext)
		{
			ContextEntity = contextEntity;
			ScopeDefinition = scopeDefinition;
			GlobalContext = globalContext;
		}

		public Guid? ContextEntity { get; set; }

		public Guid? ScopeDefinition { get; set; }

		public Guid? GlobalContext { get; set; }
	}
}
