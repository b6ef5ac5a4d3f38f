using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.PersistenceEngine.Exceptions;

namespace PrireNor.PL.PersistenceEngine
{
	/// <summary>
	/// Static lookups from abstract business types to their concrete classes and from table names
	/// to abstract types, built from one companion assembly.
	/// </summary>
	public abstract class BussinessObjectFactory
	{
		private static Dictionary<Type, Type> _abstractToConcreteType = null;
		private static Dictionary<string, Type> _tableNameToAbstractType = null;
		private static string _assemblyName = "PrireNor.PL.Entities.Implementations.dll";
		private static readonly object _syncRoot = new object();

		/// <summary>
		/// Returns the concrete type associated to an abstract type
		/// </summary>
		/// <param name="abstractType">Abstract type whose concrete type should be found</param>
		/// <returns>Concrete Type</returns>
		/// <exception cref="PersistenceManagerException:">If Abstract type does not exists</exception>
		public static Type GetConcreteType(Type abstractType)
		{
			// Builds both lookups on first use; both are shared by every caller.
			InstanciateDictionaries();

			if (_abstractToConcreteType.ContainsKey(abstractType))
			{
				return _abstractToConcreteType[abstractType];
			}
			else
			{
				throw new Exceptions.PersistenceManagerException(
					string.Format("Concrete Bussiness Object not found. Abstract Bussiness Object = {{{0}}}",abstractType.Name));
			}
		}

		/// <summary>
		/// Create dictionaries the first time they are required
		/// </summary>
		private static void InstanciateDictionaries()
		{
			lock (_syncRoot)
			{
			// Rebuilds when either lookup is null or empty, so an assembly that yields no entries
			// is scanned again on every call.
			if (_abstractToConcreteType == null || _abstractToConcreteType.Count==0 
				|| (_tableNameToAbstractType == null || _tableNameToAbstractType.Count == 0))
			{
				Dictionary<Type, Type> abstractToConcreteType = new Dictionary<Type, Type>();
				Dictionary<string, Type> tableNameToAbstractType = new Dictionary<string, Type>();

				// The companion assembly must sit in the same directory as this assembly.
				string currentPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				string assemblyPath = Path.Combine(currentPath, _assemblyName);
				if (!File.Exists(assemblyPath))
				{
					throw new FileNotFoundException(assemblyPath);
				}
				Assembly newAssembly = Assembly.LoadFrom(assemblyPath);
				
				//loads types exported from assembly just once
				Type[] exportedTypes = newAssembly.GetExportedTypes();
				foreach (Type eachType in exportedTypes)
				{
					//Dictionary type-concretetType, checks the base type
					Type baseType = eachType.BaseType;
					// Only the direct base type is looked at, and only when it is abstract; two
					// exported classes sharing one abstract base make Add throw on the duplicate
					// key.
					if (baseType != null && baseType.IsAbstract)
					{
						abstractToConcreteType.Add(baseType, eachType);
					}

					//Dictionary tableName-type, checks the base type only
                    Object[] attributes = baseType != null ? baseType.GetCustomAttributes(typeof(TableAttribute),false) : null;
					if (attributes != null && attributes.Length > 0)
					{
						// AllowMultiple is false on TableAttribute, so the first entry is the only
						// one.
						TableAttribute tableAttr = attributes[0] as TableAttribute;
						string name = tableAttr.Name;
						// A TableAttribute with a null name is skipped, so that type cannot be
						// found by table name.
						if (name != null)
						{
							tableNameToAbstractType.Add(name, baseType);
						}
					}
				}
				_abstractToConcreteType = abstractToConcreteType;
				_tableNameToAbstractType = tableNameToAbstractType;
			}
			}
			
		}
		/// <summary>
		/// Given a tableName returns the Business type mapped to this table
		/// </summary>
		/// <param name="tableName">Table name whose related Bussiness type is required</param>
		/// <returns>Type related to the tableName</returns>
		/// <exception cref="PersistenceManagerException:">If tabletName does not exists</exception>
		public static Type GetBusinessTypeFromTableName(string tableName)
		{
			InstanciateDictionaries();

			// The match is exact and case-sensitive, because the dictionary uses the default
			// string comparer.
			if (_tableNameToAbstractType.ContainsKey(tableName))
			{
				return _tableNameToAbstractType[tableName];
			}
			else
			{
				throw new Exceptions.PersistenceManagerException(
					string.Format("Bussiness Object related to table={{{0}}} not found.",tableName));
			}
		}
	}
}
