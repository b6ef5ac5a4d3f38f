namespace PrireNor.EntityManager.Entities;

using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.Util;
using System;
using System.Collections;
using System.Linq;

/// <summary>
/// Utility for serializing the EntityManager objects
/// </summary>
public class BASerializationUtil
{
    /// <summary>
    /// Serialize a base entity object</summary>
    /// <param name="baseEnt">
    /// Base Entity to serialize
    /// </param>
    /// <param name="oos">
    /// Stream where write the serialized object
    /// </param>
    /// <param name="serializeContext">
    /// The serialization context
    /// </param>
    public static void serializeBaseEntity(BaseEntity baseEnt, BAObjectOutputStream oos, Hashtable serializeContext)
    {
        // The writer and the reader in this class must keep exactly the same token order: opening
        // tag, TYPE block, ID block, payload or null, closing tag.
        try
        {
            // First we write a null if object is null
            if (baseEnt == null)
            {
                // A null entity is written as an empty tag pair, which the reader recognises when
                // the first token it reads is the closing tag.
                oos.writeObject("<BASEENTITY>");
                oos.writeObject("</BASEENTITY>");
                return;
            }

            // Start Base entity
            oos.writeObject("<BASEENTITY>");
            // Type
            oos.writeObject("<TYPE>");
            oos.writeObject(baseEnt.getClassName());
            oos.writeObject("</TYPE>");
            // Id
            oos.writeObject("<ID>");
            // The id is written as an Int32 because the reader casts it back with (int?); an id
            // larger than Int32.MaxValue throws an OverflowException here.
            oos.writeObject(System.Convert.ToInt32(baseEnt.getId()));
            oos.writeObject("</ID>");
            // Object
            var hashKey = $"{baseEnt.getId()}-{baseEnt.getClassName()}";
            // An entity already in the context is written with a null payload, so a shared or
            // cyclic reference is written once and the reader resolves the later occurrences from
            // its own context. This method only checks the key and never adds it, so entity
            // serialize is expected to register itself in the context.
            if (!serializeContext.ContainsKey(hashKey))
            {
                baseEnt.serialize(oos, serializeContext);
            }
            else
            {
                oos.writeObject(null);
            }

            // End Base entity
            oos.writeObject("</BASEENTITY>");
        }
        catch (System.IO.IOException ex)
        {
            throw new BASerializationException(ex.Message, ex);
        }
    }

    /// <summary>
    /// Deserialize a base entity</summary>
    /// <param name="ois">
    /// Stream where we can read the data for the object to build
    /// </param>
    /// <param name="serializeContext">
    /// The deserialization context
    /// </param>
    /// <returns>
    /// A base entity build from the input data stream
    /// </returns>
    public static BaseEntity deserializeBaseEntity(BAObjectInputStream ois, Hashtable serializeContext)
    {
        // The caller has already consumed the opening BASEENTITY tag, so the first token read is
        // either the closing tag, meaning null, or the TYPE tag.
        try
        {
            // Begin Base Entity
            var readObject = (string)ois.readObject();
            if (readObject.Equals("</BASEENTITY>"))
            {
                return null;
            }
            // Type
            var type = (string)ois.readObject();
            // These reads skip the closing TYPE tag and the opening ID tag.
            ois.readObject();
            ois.readObject();
            // Id
            var id = (int?)ois.readObject();
            // This read skips the closing ID tag.
            ois.readObject();
            // Value
            var data = ois.readObject();
            // We build the instance
            BaseEntity baseEnt = null;
            // The two upload record types are built directly, and every other type is created from
            // the unqualified class name, the part after the last dot.
            if (type.Equals("PrireNor.EntityManager.Entities.FileUploadRecord"))
            {
                baseEnt = new FileUploadRecord();
            }
            else if (type.Equals("PrireNor.EntityManager.Entities.LetterUploadRecord"))
            {
                baseEnt = new LetterUploadRecord();
            }
            else
            {
                baseEnt = (BaseEntity)BAPropertyUtils.createEntityInstance(type.Substring(type.LastIndexOf(".") + 1), (long)id);
            }

            baseEnt.setId((long)id);

            bool extChange = false;
            BaseEntity baseEntCopia = null;
            // Check if the entity was already in the context
            var hashKey = $"{id.Value}-{type}";
            if (serializeContext.ContainsKey(hashKey))
            {
                baseEntCopia = (BaseEntity)serializeContext[hashKey];
                extChange = true;
            }

            // Registering the new instance before reading its payload lets nested references back
            // to it resolve to this same object during the read.
            if (data != null)
            {
                if (!serializeContext.ContainsKey(hashKey))
                {
                    serializeContext[hashKey] = baseEnt;
                }

                // The payload is read through the new instance even when an earlier copy exists in
                // the context, so the stream stays aligned.
                baseEnt.deserialize(ois, serializeContext);
            }
            else if (serializeContext.ContainsKey(hashKey))
            {
                baseEnt = (BaseEntity)serializeContext[hashKey];
            }

            // When the context already held this key, the earlier instance is returned and the
            // freshly read one is discarded, so every reference ends up as a single object.
            if (extChange)
            {
                baseEnt = baseEntCopia;
            }
            // Endbase entity
            ois.readObject();
            return baseEnt;
        }
        catch (BABeanUtilsException ex)
        {
            throw new BASerializationException(ex.getMessage(), ex);
        }
        catch (System.IO.IOException ex)
        {
            throw new BASerializationException(ex.Message, ex);
        }
        catch (TypeLoadException ex)
        {
            throw new BASerializationException(ex.Message, ex);
        }
    }

    /// <summary>
    /// Serialize a upload record</summary>
    /// <param name="baseEnt">
    /// object to serialize
    /// </param>
    /// <param name="oos">
    /// Stream where write the serialized object
    /// </param>
    public static void serializeUploadRecord(BaseEntity baseEnt, BAObjectOutputStream oos, Hashtable serializeContext)
    {
        // Upload records also carry an IDATTRIB block, and their context key includes the
        // attribute id, so the same file id under two attributes is kept as two separate entries.
        try
        {
            // First we write a null if object is null
            if (baseEnt == null)
            {
                oos.writeObject("<UPLOADRECORD>");
                oos.writeObject("</UPLOADRECORD>");
                return;
            }

            // Start Base entity
            oos.writeObject("<UPLOADRECORD>");
            // Type
            oos.writeObject("<TYPE>");
            oos.writeObject(baseEnt.getClassName());
            oos.writeObject("</TYPE>");
            // Id
            oos.writeObject("<ID>");
            oos.writeObject(System.Convert.ToInt32(baseEnt.getId()));
            oos.writeObject("</ID>");
            // idAttrib
            oos.writeObject("<IDATTRIB>");
            // The cast requires the entity to be a FileUploadRecord, because the attribute id only
            // exists on that type.
            oos.writeObject(((FileUploadRecord)baseEnt).getIdAttrib());
            oos.writeObject("</IDATTRIB>");
            // Object
            var hashKey = $"{((FileUploadRecord)baseEnt).getIdAttrib()}-{baseEnt.getId()}-{baseEnt.getClassName()}";
            if (!serializeContext.ContainsKey(hashKey))
            {
                // Unlike serializeBaseEntity, this method registers the record in the context
                // before writing its payload.
                serializeContext[hashKey] = baseEnt;
                baseEnt.serialize(oos, serializeContext);
            }
            else
            {
                oos.writeObject(null);
            }

            // End Base entity
            oos.writeObject("</UPLOADRECORD>");
        }
        catch (System.IO.IOException ex)
        {
            throw new BASerializationException(ex.Message, ex);
        }
    }

    /// <summary>
    /// Deserialize a base entity upload</summary>
    /// <param name="ois">
    /// Stream where we can read the data for the object to build
    /// </param>
    /// <param name="serializeContext"></param>
    /// <returns>
    /// A base entity build from the input data stream
    /// </returns>
    public static BaseEntity deserializeUploadRecord(BAObjectInputStream ois, Hashtable serializeContext)
    {
        try
        {
            // Begin Base Entity
            var readObject = (string)ois.readObject();
            // The first token read is either the closing tag, meaning null, or the TYPE tag.
            if (readObject.Equals("</UPLOADRECORD>"))
            {
                return null;
            }
            // Type
            var type = (string)ois.readObject();
            ois.readObject();
            ois.readObject();
            // Id
            var id = (int?)ois.readObject();
            // These reads skip the closing ID tag and the opening IDATTRIB tag.
            ois.readObject();
            ois.readObject();
            // idAttrib
            var idAttrib = (int?)ois.readObject();
            ois.readObject();
            // Value
            var data = ois.readObject();
            // We build the instance
            BaseEntity baseEnt = null;
            // Only the two known upload record types are built here. Any other type name leaves
            // baseEnt null.
            if (type.Equals("PrireNor.EntityManager.Entities.FileUploadRecord"))
            {
                baseEnt = new FileUploadRecord();
            }
            else if (type.Equals("PrireNor.EntityManager.Entities.LetterUploadRecord"))
            {
                baseEnt = new LetterUploadRecord();
            }
            baseEnt.setId((long)id);
            // The key format "idAttrib-id-type" must match the one serializeUploadRecord writes.
            var hashKey = $"{idAttrib.Value}-{id.Value}-{type}";
            if (data != null)
            {
                if (!serializeContext.ContainsKey(hashKey))
                {
                    serializeContext[hashKey] = baseEnt;
                }

                baseEnt.deserialize(ois, serializeContext);
            }
            else if (serializeContext.ContainsKey(hashKey))
            {
                baseEnt = (BaseEntity)serializeContext[hashKey];
            }
            // Endbase entity
            ois.readObject();
            return baseEnt;
        }
        catch (System.IO.IOException ex)
        {
            throw new BASerializationException(ex.Message, ex);
        }
        catch (TypeLoadException ex)
        {
            throw new BASerializationException(ex.Message, ex);
        }
    }

    /// <summary>
    /// Serialize a any collection</summary>
    /// <param name="oItems">
    /// object to serialize
    /// </param>
    /// <param name="oos">
    /// Stream where write the serialized object
    /// </param>
    /// <param name="serializeContext">
    /// The serialization context
    /// </param>
    public static void serializeCollection(object oItems, BAObjectOutputStream oos, Hashtable serializeContext)
    {
        try
        {
            ArrayList items = (ArrayList)oItems;
            // A collection of upload records is written as a bare null, with no COLLECTION tags,
            // when its parent is missing or is loaded and unmodified. Only the first element is
            // checked, so the whole list is assumed to share one parent.
            if (items.Count > 0 && items[0] is FileUploadRecord)
            {
                IBaseEntity parentEnt = ((FileUploadRecord)items[0]).getParentEntity();
                if (parentEnt is null || parentEnt.isLoaded() && !parentEnt.isModified())
                {
                    oos.writeObject(null);
                    return;
                }
            }

            // Start collection
            oos.writeObject("<COLLECTION>");
            // We write all the elements
            for (int i = 0; i < items.Count; i++)
            {
                var objectAux = items[i];
                // Start item
                oos.writeObject("<ITEM NAME=\"" + objectAux.GetType().FullName + "\">");
                // We write the content
                if (objectAux is BaseEntity baseEnt)
                {
                    if (objectAux is FileUploadRecord)
                    {
                        serializeUploadRecord(baseEnt, oos, serializeContext);
                    }
                    else
                    {
                        serializeBaseEntity(baseEnt, oos, serializeContext);
                    }
                }
                else
                {
                    // A non-entity item is written as one raw object, and the reader reads it back
                    // as one object after the item tag.
                    oos.writeObject(objectAux);
                }

                // End Item
                oos.writeObject("</ITEM>");
            }
            // End collection
            oos.writeObject("</COLLECTION>");
        }
        catch (System.IO.IOException ex)
        {
            throw new BASerializationException(ex.Message, ex);
        }
    }

    /// <summary>
    /// Deserialize a collection</summary>
    /// <param name="ois">
    /// Stream where we can read the data for the object to build
    /// </param>
    /// <param name="serializeContext">
    /// The deserialization context
    /// </param>
    /// <returns>
    /// A collection built from the input data stream
    /// </returns>
    public static ArrayList deserializeCollection(BAObjectInputStream ois, Hashtable serializeContext)
    {
        try
        {
            // The loop runs until it reads a token that is not an item tag, normally the closing
            // COLLECTION tag. A null token, such as the bare null written for an unchanged upload
            // collection, also stops it and gives an empty list.
            var res = new ArrayList();
            // The token read here is cast to string, so the caller must already have read the
            // opening COLLECTION tag for the first token to be an item tag.
            var line = (string)ois.readObject();
            while (line is object && line.StartsWith("<ITEM NAME=\""))
            {
                object theObject = ois.readObject();
                // The first token inside an item is either an entity opening tag, which is handed
                // on to the matching reader, or a marker followed by the raw value.
                if (theObject is object)
                {
                    if (theObject.Equals("<BASEENTITY>"))
                    {
                        theObject = deserializeBaseEntity(ois, serializeContext);
                    }
                    else if (theObject.Equals("<UPLOADRECORD>"))
                    {
                        theObject = deserializeUploadRecord(ois, serializeContext);
                    }
                    else
                    {
                        theObject = ois.readObject();
                    }
                }

                res.Add(theObject);
                // This read consumes the closing ITEM tag.
                ois.readObject(); // Item end

                line = (string)ois.readObject();
            }

            return res;
        }
        catch (System.IO.IOException ex)
        {
            throw new BASerializationException(ex.Message, ex);
        }
        catch (TypeLoadException ex)
        {
            throw new BASerializationException(ex.Message, ex);
        }
    }
}
