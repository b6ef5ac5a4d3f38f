/*
 * Maps an attribute's metadata to one of three shared column builders kept in a static dictionary,
 * so every lookup of a kind returns the same instance and the builders hold no per-query state.
 */
using System.Collections.Generic;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using PrireNor.Defs.EntityManager.MD;

namespace PrireNor.WFES.Query.Engine
	{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	class AliasColumnBuilderFactory : IAliasColumnBuilderFactory
		{
		private enum EColumnBuilderType
			{
			Default = 1,
			ExtendedText = 2,
			EncryptedColumn = 3
			}

		private static readonly Dictionary<EColumnBuilderType, IAliasColumnBuilderImpl> Builders = new Dictionary<EColumnBuilderType, IAliasColumnBuilderImpl>
			{
				{EColumnBuilderType.Default, new DefaultColumnBuilderImpl()},
				{EColumnBuilderType.ExtendedText, new ExtendedTextColumnBuilderImpl()},
				{EColumnBuilderType.EncryptedColumn, new EncryptedColumnBuilderImpl()}
			};

		public IAliasColumnBuilderImpl GetBuilder(IAttributeTypeMD attributeType)
			{
			// Encryption is checked first, so an encrypted NText attribute gets the encrypted
			// builder and not the extended-text one.
			if (attributeType.IsEncrypted)
				{
				return Builders[EColumnBuilderType.EncryptedColumn];
				}
			if (attributeType.BasicAttributeType.AttributeType == EAttributeType.NText)
				{
				return Builders[EColumnBuilderType.ExtendedText];
				}

			return Builders[EColumnBuilderType.Default];
			}
		}
	}
