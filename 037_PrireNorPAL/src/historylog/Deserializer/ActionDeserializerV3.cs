/*
 * Performs the same action rebuild as the version-2 reader, for an untagged stream. Values come in
 * fixed order with no markers around them, and lists and dictionaries carry an explicit count
 * instead of item tags. DeserializeActions builds each action and stores or removes it by id.
 * GetValueVersion3 decodes nested value blobs, recursing for dictionaries, and ReadEntityVersion3
 * with the upload readers rebuilds entity references. Reads must follow the writer's order
 * exactly.
 */
using Prirenor.DA.Defs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.historylog.Deserializer;
using PrireNor.Util;
using PrireNor.PAL.Util;
using PrireNor.ContentManager;

namespace PrireNor.PAL.historylog.Deserializer
{
	class ActionDeserializerV3 :IActionDeserializerGenerator
	{
		public void DeserializeActions(byte[] historyLog, int version, Prirenor.DA.Defs.LinkedHashtable<IScopeAction> actionsMap)
		{
			var inStream = new BAObjectInputStream(historyLog, true);

			// The count is the first object, with no leading marker.
			int numberOfActions = inStream.readInt();
			for (int index = 0; index < numberOfActions; index++)
			{
				string className = (string)inStream.readObject();
				var action = (ScopeAction)System.Activator.CreateInstance(Type.GetType(className));

				action.setId(inStream.readInt());
				action.setOrder(inStream.readInt());
				action.setDisabled(inStream.readBoolean());

				if (action is EntityAction)
				{
					var entityAction = (EntityAction)action;
					entityAction.setEntityClassName((string)inStream.readObject());
					entityAction.setEntityPrimaryKey(inStream.readInt());
				}

				if (action is AttributeAction)
				{
					var attrAction = (AttributeAction)action;
					attrAction.setAttributeName((string)inStream.readObject());
					var oldValue = (sbyte[])inStream.readObject();
					attrAction.setOldValue(GetValueVersion3(oldValue));

					// This is the same presence rule as the version-2 reader: "data" on
					// FileUploadRecord or LetterUploadRecord entities has no new value, unless
					// version is 1.
					if ((attrAction.getAttributeName() != "data") ||
						(attrAction.getAttributeName() == "data" &&
							!(action is EntityAction)) ||
						(attrAction.getAttributeName() == "data" &&
							action is EntityAction &&
							!((EntityAction)action).getEntityClassName().Equals(
								"PrireNor.EntityManager.Entities.FileUploadRecord")
						   && !((EntityAction)action).getEntityClassName().Equals(
							   "PrireNor.EntityManager.Entities.LetterUploadRecord")
							) ||
							version == 1
						)
					{
						var newValue = (sbyte[])inStream.readObject();
						attrAction.setNewValue(GetValueVersion3(newValue));
					}

				}

				if (action is AddRelationAction)
				{
					var addRelAction = (AddRelationAction)action;
					addRelAction.setEntityPkAdded(inStream.readInt());
				}

				if (action is DeleteRelationAction)
				{
					var deleteRelAction = (DeleteRelationAction)action;
					// Unlike the tagged format, the DeleteEntity flag is always present.
					deleteRelAction.setDeleteEntity(inStream.readBoolean());
					deleteRelAction.setEntityPkDeleted(inStream.readInt());
				}

				if (action is DeleteFileUploadAction)
				{
					var deleteFileUploadAction = (DeleteFileUploadAction)action;
					// The idAttrib is always present here, before the file name.
					deleteFileUploadAction.setIdAttrib(inStream.readInt());
					deleteFileUploadAction.setFileName((String)inStream.readObject());
				}

				action.setPersisted(true);
				if (action.isDisabled())
				{
					actionsMap.Remove(action.getId());
				}
				else
				{
					actionsMap.Add(action.getId(), action);
				}
			}
		}

		private static object GetValueVersion3(sbyte[] data)
		{
			if (data == null)
			{
				return null;
			}
			BAObjectInputStream ois = null;

			try
			{
				var dataCopy = new byte[data.Length];
				System.Buffer.BlockCopy(data, 0, dataCopy, 0, data.Length);
				ois = new BAObjectInputStream(dataCopy, true);
				// The type name is a bare string, not a tagged element.
				string type = (string)ois.readObject();

				object retorno;
				if (type.StartsWith("PrireNor.EntityManager.Entities"))
				{
					retorno = ReadEntityVersion3(ois);
				}
				else if (type.StartsWith("java.util.ArrayList"))
				{
					// The list carries its size, and each element is read as an entity reference.
					int size = ois.readInt();
					var list = new ArrayList();
					for (int i = 0; i < size; i++)
					{
						object obj = ReadEntityVersion3(ois);
						list.Add(obj);
					}
					retorno = list;
				}
				else if (type.StartsWith("java.util.Date"))
				{
					try
					{
						// The value must be an Int64 of milliseconds. It is passed to a
						// java.util.Date created by reflection from the vjslib assembly, and any
						// failure, including the load or the cast, yields null.
						retorno = ois.readObject();
						var javaTimeDateInMillis = (Int64)retorno;
						// Create Java Date
						Assembly assembly = Assembly.Load("vjslib");
						retorno = assembly.CreateInstance("java.util.Date", true, BindingFlags.CreateInstance
								, null, new object[] { javaTimeDateInMillis }, null, null);
					}
					catch (Exception)
					{
						retorno = null;
					}
				}
				else if (type.EndsWith("ECMFileUploadMetadata"))
				{
					String metadataId = (string)ois.readObject();   // metadataID
					string xpath = (String)ois.readObject();        // xpath
					object value = ois.readObject();    // value

					var m1 = new ECMFileUploadMetadata();
					m1.setMetadataId(metadataId);
					m1.setValue(value);
					m1.setXpath(xpath);

					retorno = m1;
				}
				else if (type.Contains("System.Collections.Generic.Dictionary"))
				{
					// The dictionary stores its key class, value class and count, then pairs of
					// nested blobs decoded by recursion. The return here still runs the finally
					// block.
					string keyClass = (string)ois.readObject();
					string valueClass = (string)ois.readObject();
					IDictionary dic = CommonUtil.CreateDictionary(keyClass, valueClass);

					int size = ois.readInt();
					for (int i = 0; i < size; i++)
					{
						object key = GetValueVersion3((sbyte[])ois.readObject());
						object value = GetValueVersion3((sbyte[])ois.readObject());
						dic.Add(key, value);
					}
					retorno = dic;
					return retorno;
				}
				else
				{
					try
					{
						if (typeof(Enum).IsAssignableFrom(Type.GetType(type)))
						{
							Type enumType = Type.GetType(type);
							string valueString = (string)ois.readObject();
							retorno = Enum.Parse(enumType, valueString);
						}
						else
						{
							retorno = ois.readObject();

							// When the runtime type name differs from the declared name, a
							// conversion is tried; for example, an Int32 5 declared as
							// "System.Int64" becomes an Int64 5. If the conversion throws, the
							// value is kept as it was read.
							if (retorno != null && !retorno.GetType().FullName.Equals(type))
							{
								try
								{
									retorno = Convert.ChangeType(retorno, Type.GetType(type));
								}
								catch (Exception)
								{
								}
							}
						}
					}
					catch (Exception)
					{
						retorno = null;
					}
				}

				ois.close();
				return retorno;
			}
			finally
			{
				// The finally block closes the reader on every exit, including exceptions.
				if (ois != null) ois.close();
			}
		}

		private static IBaseEntity ReadEntityVersion3(BAObjectInputStream ois)
		{
			try
			{
				string className = (string)ois.readObject();

				if (className == null) return null;

				// The key and both flags are plain objects converted with Convert, with no tag
				// text to parse.
				int pk = Convert.ToInt32(ois.readObject());
				bool loaded = Convert.ToBoolean(ois.readObject());
				bool isNew = Convert.ToBoolean(ois.readObject());

				IBaseEntity obj;

				string entityClassName = className.Substring(className.LastIndexOf(".") + 1);
				if (className.EndsWith("FileUploadRecord"))
				{
					// Upload records are created here from the full class name. Generic entities
					// use the short name.
					obj = BAPropertyUtils.createEntityInstance(className, pk);
					ReadFileUploadPropertiesVersion3(ois, (IFileUploadRecord)obj);
				}
				else if (className.EndsWith("LetterUploadRecord"))
				{
					// Letter records are created by full class name from the
					// "PrireNor.EntityManager.J" assembly, and then the id is set.
					obj = (IBaseEntity)Activator.CreateInstance("PrireNor.EntityManager.J", className).Unwrap();
					obj.setId(pk);
					ReadLetterUploadPropertiesVersion3(ois, (ILetterUploadRecord)obj);
				}
				else if (className.StartsWith("PrireNor.EntityManager.Entities."))
				{
					obj = BAPropertyUtils.createEntityInstance(entityClassName, pk);
				}
				else
				{
					throw new ArgumentException("Unknown type: " + className);
				}

				obj.setLoaded(loaded);
				obj.setNew(isNew);
				obj.setModified(false);

				return obj;

			}
			catch (Exception ex)
			{
				throw new PrireNorRuntimeException(ex);
			}
		}

		private static void ReadFileUploadPropertiesVersion3(BAObjectInputStream ois, IFileUploadRecord obj)
		{
			try
			{

				// Fields come in this order with no tags: file name, data, parent entity,
				// attribute id.
				obj.setFileName(Convert.ToString(ois.readObject()));
				obj.setData((sbyte[])ois.readObject());
				obj.setParentEntity(ReadEntityVersion3(ois));
				int idAttrib = Convert.ToInt32(ois.readObject());
				obj.setIdAttrib(idAttrib);

				if (obj.GetType().FullName.EndsWith("ECMFileUploadRecord"))
				{
					throw new ArgumentException("Invalid ECMFILEUploadRecord set xpath");
				}
			}
			catch (Exception ex)
			{
				throw new PrireNorRuntimeException(ex);
			}
		}


		private static void ReadLetterUploadPropertiesVersion3(BAObjectInputStream ois, ILetterUploadRecord obj)
		{
			try
			{
				ReadFileUploadPropertiesVersion3(ois, obj);
				// A letter record adds its template id after the file-upload fields.
				int idTemplate = Convert.ToInt32(ois.readObject());
				obj.setIdTemplate(idTemplate);
			}
			catch (Exception ex)
			{
				throw new PrireNorRuntimeException(ex);
			}
		}
	}
}
