/*
 * Maps six metadata key types (entity values, entities, facts, attribs, applications and
 * categories) to the converter binding that the injector-backed base factory resolves. Every entry
 * binds to EntityValueDeployObjectConverter.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.AdapterAction.Converter;
using Prirenor.Metadata.ProcessEngine.Applications;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.AdapterAction
{
	/// <summary>
	/// Registered as the default interface implementation, with one instance per lifetime scope.
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
	internal class DeployObjectConverterFactoryLoaderKeyTypeMapping : FactoryBase<Type, IDeployObjectConverter>, IDeployObjectConverterFactory
	{
		public DeployObjectConverterFactoryLoaderKeyTypeMapping(IDependencyInjector injector) : base(injector)
		{
		}

		protected override Dictionary<Type, Bind.TypeBinding<IDeployObjectConverter>> Types
		{
			get
			{
				// A new dictionary is built on every read of Types. A key type not listed here has
				// no entry.
				return new Dictionary<Type, Bind.TypeBinding<IDeployObjectConverter>>()
				{
					{typeof (Prirenor.Metadata.Entities.Values.EntityValue), Bind.To<EntityValueDeployObjectConverter>()},
					{typeof (Prirenor.Metadata.Entities.Entity), Bind.To<EntityValueDeployObjectConverter>()},
					{typeof (Prirenor.Metadata.Entities.Fact), Bind.To<EntityValueDeployObjectConverter>()},
					{typeof (Prirenor.Metadata.Entities.Attrib), Bind.To<EntityValueDeployObjectConverter>()},
					{typeof (Prirenor.Metadata.ProcessEngine.Applications.Application), Bind.To<EntityValueDeployObjectConverter>()},
					{typeof (Prirenor.Metadata.ProcessEngine.Applications.Category), Bind.To<EntityValueDeployObjectConverter>()},
				};
			}
		}
	}
}
