/*
 * Rebuilds scope actions from a tagged history-log stream in which almost every value sits between
 * marker objects that are read and thrown away. DeserializeActions reads an action count, then for
 * each action creates the class named in the stream and fills the common fields. It then fills the
 * fields of each base type the action matches, and finally adds it to or removes it from the
 * caller's map by id. Attribute values are nested byte blobs decoded by GetValueVersion2, which
 * recurses for dictionaries and calls ReadEntityVersion2 for entity references; that in turn uses
 * the upload readers, which recurse back for the parent entity. Every read consumes the next
 * object, so the read order must match the stream exactly.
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
	class ActionDeserializerV2 : IActionDeserializerGenerator
	{
		public void DeserializeActions(byte[] historyLog, int version, Prirenor.DA.Defs.LinkedHashtable<IScopeAction> actionsMap)
		{
			var inStream = new BAObjectInputStream(historyLog, true);
			// A marker object comes before the action count and another after it; both are read
			// only to move the stream forward.
			inStream.readObject();
			int numberOfActions = inStream.readInt();
			inStream.readObject();
			
			for (int index = 0; index < numberOfActions; index++)
			{
				inStream.readObject();
				// The class name sits between an opening and a closing marker. Type.GetType must
				// resolve it and the instance must derive from ScopeAction, or creation or the
				// cast throws.
				string className = inStream.readObject().ToString();
				inStream.readObject();

				var action = (ScopeAction)System.Activator.CreateInstance(Type.GetType(className));

				inStream.readObject();
				action.setId(inStream.readInt());
				inStream.readObject();

				inStream.readObject();
				action.setOrder(inStream.readInt());

				// This reads the closing marker of the order and the opening marker of the
				// disabled flag before the boolean.
				inStream.readObject();
				inStream.readObject();
				action.setDisabled(inStream.readBoolean());

				inStream.readObject();

				// These type checks are separate ifs, not else-if, so an action matching several
				// base types reads each block in this fixed order: entity, attribute,
				// add-relation, delete-relation, delete-file-upload.
				if (action is EntityAction)
				{
					var entityAction = (EntityAction)action;

					inStream.readObject();
					entityAction.setEntityClassName(inStream.readObject().ToString());

					inStream.readObject();

					inStream.readObject();
					entityAction.setEntityPrimaryKey((int)inStream.readInt());
					inStream.readObject();
				}

				if (action is AttributeAction)
				{
					var attrAction = (AttributeAction)action;
					inStream.readObject();
					attrAction.setAttributeName(inStream.readObject().ToString());
					inStream.readObject();
					inStream.readObject();
					var oldValue = (sbyte[])inStream.readObject();
					attrAction.setOldValue(GetValueVersion2(oldValue));
					inStream.readObject();
					// The new value is in the stream unless the attribute is "data" on an
					// EntityAction whose entity class is FileUploadRecord or LetterUploadRecord;
					// version 1 always reads it. For example, "data" on a FileUploadRecord at
					// version 2 skips this read, so the next object belongs to the following
					// block.
					if ((attrAction.getAttributeName() != "data") ||
						(attrAction.getAttributeName() == "data" &&
							!(action is EntityAction)) ||
						(attrAction.getAttributeName() == "data" &&
							action is EntityAction &&
							(!((EntityAction)action).getEntityClassName().Equals(
								"PrireNor.EntityManager.Entities.FileUploadRecord")
							   && !((EntityAction)action).getEntityClassName().Equals(
								   "PrireNor.EntityManager.Entities.LetterUploadRecord"))
								) ||
							version == 1
						)
					{
						inStream.readObject();
						var newValue = (sbyte[])inStream.readObject();
						attrAction.setNewValue(GetValueVersion2(newValue));
						inStream.readObject();
					}
				}

				if (action is AddRelationAction)
				{
					var addRelAction = (AddRelationAction)action;
					inStream.readObject();
					addRelAction.setEntityPkAdded(inStream.readInt());
					inStream.readObject();
				}

				if (action is DeleteRelationAction)
				{
					var deleteRelAction = (DeleteRelationAction)action;
					// The DeleteEntity element is optional. If the next object is the
					// "<DeleteEntity>" tag, the flag and two markers are consumed. Otherwise the
					// object just read stands as the marker before the deleted key.
					if (inStream.readObject().ToString().Equals("<DeleteEntity>"))
					{
						deleteRelAction.setDeleteEntity(inStream.readBoolean());
						inStream.readObject();
						inStream.readObject();
					}

					deleteRelAction.setEntityPkDeleted(inStream.readInt());
					inStream.readObject();
				}

				if (action is DeleteFileUploadAction)
				{
					var deleteFileUploadAction = (DeleteFileUploadAction)action;
					// Same optional pattern: the idAttrib element is read only when its tag comes
					// first, and then the file name follows.
					if (inStream.readObject().Equals("<idAttrib>"))
					{
						deleteFileUploadAction.setIdAttrib(inStream.readInt());
						inStream.readObject();
						inStream.readObject();
					}
					deleteFileUploadAction.setFileName(inStream.readObject().ToString());
					inStream.readObject();
				}

				// Every rebuilt action is flagged persisted. A disabled action is never stored,
				// but it removes any entry already added under its id.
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

		/// <summary>
		/// Decodes one value blob. A TYPE element names the type, the first branch whose name test
		/// matches reads the body, and a null blob gives null.
		/// </summary>
		private static object GetValueVersion2(sbyte[] data)
		{

			if (data == null)
			{
				return null;
			}

			BAObjectInputStream ois = null;

			// Buffer.BlockCopy copies the raw bytes, so a signed -1 becomes 255 in the byte array
			// the reader needs.
			byte[] data_copy = new byte[data.Length];
			System.Buffer.BlockCopy(data, 0, data_copy, 0, data.Length);

			ois = new BAObjectInputStream(data_copy, true);

			ois.readObject();
			string type = CommonUtil.GetText(ois.readObject().ToString(), "TYPE");
			ois.readObject();

			object retorno;

			if (type.StartsWith("PrireNor.EntityManager.Entities"))
			{
				retorno = ReadEntityVersion2(ois);
			}
			else if (type.Contains("ArrayList"))
			{
				retorno = new ArrayList();

				// Items repeat while the next object is the "<ITEM>" tag. The first object that is
				// not the tag ends the list and has already been consumed. Each item is read as an
				// entity reference.
				while (ois.readObject().ToString().Equals("<ITEM>"))
				{
					object obj = ReadEntityVersion2(ois);
					((ArrayList)retorno).Add(obj);
					ois.readObject();                    // </ITEM>
				}

			}
			else if (type.Contains("DateTime"))
			{
				try
				{
					// The value is taken as DateTime ticks; any failure, such as a non-numeric
					// value, yields null.
					retorno = ois.readObject();
					retorno = new DateTime(Convert.ToInt64(retorno));
				}
				catch (Exception)
				{
					retorno = null;
				}
			}
			else if (type.Contains("java.util.Date"))
			{
				try
				{
					// Here the number is milliseconds in Java time, converted by CommonUtil; any
					// failure yields null.
					retorno = ois.readObject();

					retorno = CommonUtil.convertJavaTimeInMillisToDateTime(Convert.ToInt64(retorno));

				}
				catch (Exception)
				{
					retorno = null;
				}
			}
			else if (type.EndsWith("ECMFileUploadMetadata"))
			{

				ois.readObject();                // <idMetadata>
				string metadataId = (string)ois.readObject();   // metadataID
				ois.readObject();                //</idMetadata>
				ois.readObject();                //<xpath>
				string xpath = (string)ois.readObject();        // xpath
				ois.readObject();                //</xpath>
				ois.readObject();                //<value>
				object value = ois.readObject();    // value
				ois.readObject();                //</value>

				var m1 = new ECMFileUploadMetadata();
				m1.setMetadataId(metadataId);
				m1.setValue(value);
				m1.setXpath(xpath);

				retorno = m1;
			}
			else if (type.Contains("System.Collections.Generic.Dictionary"))
			{
				// The key and value class names each sit between markers, followed by one more
				// marker. CreateDictionary uses them to build the dictionary, and each item's key
				// and value are nested blobs decoded by recursion.
				ois.readObject();
				string keyClass = (string)ois.readObject();
				ois.readObject();
				ois.readObject();
				string valueClass = (string)ois.readObject();
				ois.readObject();
				ois.readObject();

				IDictionary dic = CommonUtil.CreateDictionary(keyClass, valueClass);
				while (ois.readObject().ToString().Equals("<ITEM>"))
				{
					ois.readObject();
					object key = GetValueVersion2((sbyte[])ois.readObject());
					ois.readObject();
					ois.readObject();
					object value = GetValueVersion2((sbyte[])ois.readObject());
					ois.readObject();
					ois.readObject();

					dic.Add(key, value);
				}

				retorno = dic;
				// This branch returns at once, so the stream is not closed on this path.
				return retorno;
			}
			else
			{
				try
				{
					// Type.GetType returns null for a name it cannot resolve, and
					// IsAssignableFrom(null) is false, so such names take the Java2Net path. Any
					// exception, such as an Enum.Parse failure, gives null.
					if (typeof(Enum).IsAssignableFrom(Type.GetType(type)))
					{
						Type enumType = Type.GetType(type);
						string valueString = (string)ois.readObject();
						retorno = Enum.Parse(enumType, valueString);
					}
					else
					{
						retorno = ois.readObject();
						retorno = CommonUtil.Java2Net(retorno);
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

		/// <summary>
		/// Reads an entity reference: TYPE, ID, then either one STATE element or separate LOADED
		/// and NEW elements. Every exception is wrapped in PrireNorRuntimeException.
		/// </summary>
		private static IBaseEntity ReadEntityVersion2(BAObjectInputStream ois)
		{
			try
			{
				string className = CommonUtil.GetText(ois.readObject().ToString(), "TYPE");

				// A missing TYPE text returns null after consuming only that one object.
				if (className == null) return null;

				int pk = int.Parse(CommonUtil.GetText(ois.readObject().ToString(), "ID"));

				bool loaded = false;
				bool isNew = false;

				// In the STATE form, INITIALIZED or NEW sets isNew, PERSISTED or EXTERNALLOADED
				// sets loaded, and DELETED throws; any other value leaves both false. Otherwise
				// this object holds LOADED and the next one holds NEW.
				string state = ois.readObject().ToString();
				if (state.StartsWith("<STATE>"))
				{
					string stateValue = CommonUtil.GetText(state, "STATE");
					if (stateValue != null)
					{
						switch (stateValue)
						{
							case "INITIALIZED":
							case "NEW":
								isNew = true;
								break;
							case "PERSISTED":
							case "EXTERNALLOADED":
								loaded = true;
								break;
							case "DELETED":
								throw new System.NotSupportedException(
									"Error deserializing Entity. State \"DELETED\" not supported");
						}
					}
				}
				else
				{
					loaded = bool.Parse(CommonUtil.GetText(state, "LOADED"));
					isNew = bool.Parse(CommonUtil.GetText(ois.readObject().ToString(), "NEW"));
				}

				IBaseEntity obj;
				// The short name is the text after the last dot, e.g.
				// "PrireNor.EntityManager.Entities.Order" gives "Order". Upload records are tested
				// before the general Entities prefix, so they get their extra fields read.
				string entityClassName = className.Substring(className.LastIndexOf(".") + 1);
				if (className.EndsWith("FileUploadRecord"))
				{
					obj = BAPropertyUtils.createEntityInstance(entityClassName, pk);
					ReadFileUploadPropertiesVersion2(ois, (IFileUploadRecord)obj);
				}
				else if (className.EndsWith("LetterUploadRecord"))
				{
					// Letter upload records are created from the full class name in the
					// PrireNor.EntityManager assembly, and their id is set afterwards.
					obj = (IBaseEntity)Activator.CreateInstance("PrireNor.EntityManager", className).Unwrap();

					obj.setId(pk);
					ReadLetterUploadPropertiesVersion2(ois, (ILetterUploadRecord)obj);
				}
				else if (className.StartsWith("PrireNor.EntityManager.Entities."))
				{
					obj = BAPropertyUtils.createEntityInstance(entityClassName, pk);
				}
				else
				{
					throw new ArgumentException("Unknown type: " + className);
				}

				// Loaded and new come from the stream, while modified is always cleared.
				obj.setLoaded(loaded);
				obj.setNew(isNew);
				obj.setModified(false);
				return obj;

			}
			catch (BABeanUtilsException ex)
			{
				throw new PrireNorRuntimeException(ex);
			}
			catch (Exception ex)
			{
				throw new PrireNorRuntimeException(ex);
			}
		}

		/**
		* Specific treatment for the case of a FileuploadRecord table.
		* @param BAObjectInputStream ois
		* @param FileUploadRecord obj
		*/
		private static void ReadFileUploadPropertiesVersion2(BAObjectInputStream ois, IFileUploadRecord obj)
		{
			try
			{
				// The fields come in fixed order: FILENAME, the raw data blob, the parent ENTITY
				// read by recursion, then IDATTRIB.
				obj.setFileName((CommonUtil.GetText(ois.readObject().ToString(), "FILENAME")));
				ois.readObject();												  // </FILENAME>
				obj.setData((sbyte[])ois.readObject());							  // <DATA>
				ois.readObject();												  // </DATA>
				ois.readObject();												  //<ENTITY>
				obj.setParentEntity(ReadEntityVersion2(ois));  //An entity type
				ois.readObject();												//</ENTITY>           
				int idAttrib = int.Parse(CommonUtil.GetText(ois.readObject().ToString(), "IDATTRIB"));
				obj.setIdAttrib(idAttrib);
				// A record whose runtime type name ends in ECMFileUploadRecord is rejected only
				// after all its fields are consumed.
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

		private static void ReadLetterUploadPropertiesVersion2(BAObjectInputStream ois, ILetterUploadRecord obj)
		{
			try
			{
				// A letter record has the file-upload layout followed by one IDTEMPLATE element. A
				// failure inside the shared reader is wrapped again here.
				ReadFileUploadPropertiesVersion2(ois, obj);
				int idTemplate = int.Parse(CommonUtil.GetText(ois.readObject().ToString(), "IDTEMPLATE"));
				obj.setIdTemplate(idTemplate);
			}
			catch (Exception ex)
			{
				throw new PrireNorRuntimeException(ex);
			}
		}
	}    
}
