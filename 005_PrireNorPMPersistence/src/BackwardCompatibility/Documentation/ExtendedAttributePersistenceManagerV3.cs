using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.Persistence.Providers;
using PrireNor.PM.Resources.CustomProperties;
using Messages = PrireNor.PM.Resources.CustomProperties.Messages;

namespace PrireNor.PM.Persistence.BackwardCompatibility.Documentation
{
	/// <summary>
	///     Manages persistence for extended attributes
	/// </summary>
	/// <remarks>
	///		<para>
	///		ExtendedAttribute files can have three possible versions, the latest format
	///		or version is V_3, the previous version is V_2, and the original one that had no
	///		version in it is V_1. 
	///		</para>
	///		<para>
	///		The single locations where the versioning affect this are the following.
	///		</para>
	///		<para>
	///		LoadExtendedAttributes:
	///			Here all three versions need to be supported. So if a V_3 is tried to be imported, and fails then 
	///			a V_2 version is tried to be desearialized. If this fails then the V_1 version is tried to be desearialized.
  /// 	</para>
	/// </remarks>
	internal class ExtendedAttributePersistenceManagerV3 : ExtendedAttributePersistenceManagerBase<ElementType>
	{
		/// <summary>
		///  Loading from a previous version of the file is not supported; always throws.
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		protected override ExtendedAttribute<ElementType> LoadExtendedAttributeFromPreviousVersion(
			string fileName)
		{
			// This class is the newest reader, so there is no older single-attribute format to
			// fall back to.
			throw new ApplicationException(Messages.InvalidExtendedAttributeFile);
		}


		/// <summary>
		///     Loads extended attributes from specified file
		/// </summary>
		/// <param name="fileName">file name to load extended attribute definitions</param>
		/// <returns></returns>
		public override SerializableExtendedAttributes<ElementType> LoadExtendedAttributes(string fileName)
		{
			// The existence check comes first so that a missing file is reported as such.
			// Otherwise the fallback chain below would hide it behind format errors.
			if (!File.Exists(fileName))
			{
				throw new FileNotFoundException();
			}

			ExtendedAttributesVersion version = ExtendedAttributesVersion.Unsupported;

			SerializableExtendedAttributes<ElementType> extendedAttributeDefinitions = null;

			//Try the V_3 version First.
			try
			{
				extendedAttributeDefinitions = DeserializeExtendedAttributes(fileName);
				version = ExtendedAttributesVersion.V_3;
			}
			catch
			{
			}

			//Try the V_2 version
			if (version == ExtendedAttributesVersion.Unsupported)
			{
				try
				{
					// The V_2 format stores only the attribute collection, so no per-element order
					// is set for these files.
					var eaCollection =
						PersistenceUtil.DeserializeFromXml<ExtendedAttributeCollection<ElementType>>(fileName);
					extendedAttributeDefinitions = new SerializableExtendedAttributes<ElementType>();
					extendedAttributeDefinitions.SerializableExtendedAttributeCollection = eaCollection;
					version = ExtendedAttributesVersion.V_2;
				}
				catch
				{
				}
			}

			//Try the V_1 version
			if (version == ExtendedAttributesVersion.Unsupported)
			{
				// V_1 is the last resort and is not wrapped in a try. Any error from the import or
				// the mapper propagates to the caller as the error for an unreadable file.
				var propertyManager = new CustomPropertyManager();
				propertyManager.TryImportPropertyDefinitionsFile(fileName, true);
				ExtendedAttributesHolder<ElementType> attrHolder =
					ExtendedAttributeV3Mapper.Load(propertyManager.PropertyDefinitions);
				extendedAttributeDefinitions = new SerializableExtendedAttributes<ElementType>();
				extendedAttributeDefinitions.SerializableExtendedAttributeCollection = attrHolder.Definitions;
				extendedAttributeDefinitions.SerializableExtendedAttributeOrder = new List<ExtendedAttributeOrder<ElementType>>();
				// Element types with an empty ordering are skipped, so only types that own at
				// least one attribute get an order entry.
				foreach (AttributeElementTypeItem<ElementType> elem in attrHolder.ElementTypes)
				{
					if (elem.AttributesOrder.ExtendedAttributes.Count > 0)
					{
						extendedAttributeDefinitions.SerializableExtendedAttributeOrder.Add(elem.AttributesOrder);
					}
				}
				// The version value is not used after this point; it only steers which fallback
				// runs.
				version = ExtendedAttributesVersion.V_1;
			}
			return extendedAttributeDefinitions;
		}

		private enum ExtendedAttributesVersion
		{
			Unsupported,
			V_1,
			V_2,
			V_3
		}
	}
}
