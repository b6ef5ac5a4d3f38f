/*
 * Helpers for string replacement and for time and type conversion. Most of the code handles the
 * binary form of attribute values. GetValue reads a value written as a type name followed by its
 * payload and dispatches on that name. WriteEntity and WriteAdhocEntity write entity references
 * that ReadEntity and ReadAdhocEntity read back in the same field order. File and letter upload
 * records extend an entity record with extra fields, handled by paired read and write helpers that
 * must stay in step. Entity readers rebuild instances through BAPropertyUtils and wrap any failure
 * in PrireNorRuntimeException.
 */
using System;
using System.Text;
using PrireNor.ContentManager;
using PrireNor.PAL.BeanUtils;
using PrireNor.Util;
using System.Data;
using System.Collections;
using System.Collections.Generic;

namespace PrireNor.PAL.Util
{
    public class CommonUtil
    {
        #region Constructor

        public CommonUtil()
        {
        }
        #endregion

        #region METHODS

        /// <summary>
        /// Plain ordinal, case-sensitive replacement through String.Replace.
        /// </summary>
        public static string replaceAll(string str, string old, string value)
        {
            return str.Replace(old, value);
        }

        /// <summary>
        /// Finds matches in a lowercased copy but copies text from the original, so unmatched text
        /// keeps its case. Example: ('x and y', ' AND ', ' &amp;&amp; ', true) lowercases old to '
        /// and ' and finds it at 1. It then appends 'x' and ' &amp;&amp; ', moves from to 6 and
        /// appends 'y', giving 'x &amp;&amp; y'.
        /// </summary>
        public static string replaceAll(string str, string old, string newVal, bool insensitive)
        {
            var sb = new StringBuilder();

            var lcString = str;
            if (insensitive)
            {
                lcString = str.ToLower();
                old = old.ToLower();
            }

            var chars = str.ToCharArray();

            var pointer = lcString.IndexOf(old, 0);
            var from = 0;
            while (pointer != -1)
            {
                sb.Append(chars, from, pointer - from);
                sb.Append(newVal);

                // Searching resumes after the match, so inserted text is never rescanned and
                // overlapping matches are replaced only once.
                from = pointer + old.Length;
                pointer = lcString.IndexOf(old, from);
            }
            // Appends the tail after the last match, or the whole string when there was no match.
            sb.Append(chars, from, str.Length - from);

            return sb.ToString();
        }

        /// <summary>
        /// converts the java time in millis to c# date time.
        /// </summary>
        /// <param name="javaMS">The java MS.</param>
        /// <returns></returns>
        public static DateTime convertJavaTimeInMillisToDateTime(long javaMS)
        {
            //javaMS is in millis since 1/1/1970, while Ticks are 100 nano seconds
            DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // One millisecond is 10,000 ticks of 100 ns, so javaMS 1500 adds 15,000,000 ticks, 1.5
            // s after the Unix epoch in UTC; the result is then shifted to local time.
            return date.Add(new System.TimeSpan(javaMS*10000)).ToLocalTime();
        }

        /// <summary>
        /// This is used to compare some objects that come from Java real API and do not create an Instance of the .Net one
        /// </summary>
        /// <param name="obj"></param>
        public static object Java2Net(object obj)
        {
            if (obj == null)
                return obj;

            var typeObj = obj.GetType();
            Type targetType = typeof (int);

            // Objects whose runtime type is not in a java. namespace are returned unchanged.
            if (!typeObj.FullName.StartsWith(@"java."))
                return obj;

            // Only four java.lang types are mapped. Any other java. type keeps the int default,
            // and Convert.ChangeType throws when that conversion is not supported.
            switch (typeObj.FullName)
            {
                case "java.lang.Integer":
                    targetType = typeof (int);
                    break;
                case "java.lang.Double":
                    targetType = typeof (double);
                    break;
                case "java.lang.Boolean":
                    targetType = typeof (bool);
                    break;
                case "java.lang.String":
                    targetType = typeof(string);
                    break;
            }
            obj = Convert.ChangeType(obj, targetType);
            return obj;
        }

        public static String GetText(String tag, String tagName)
        {
            // Cuts the content out of '<tagName>content</tagName>': it skips tagName.Length + 2
            // characters of opening tag and drops tagName.Length + 3 of closing tag. For tagName
            // 'id' and tag '<id>42</id>' (11 chars) the start is 4 and the length 11 - 5 - 4 = 2,
            // giving '42'.
            String val = tag.Substring((tagName.Length + 2), (tag.Length - (tagName.Length + 3)) - (tagName.Length + 2));

            // The literal text 'null' stands for a null value.
            if (val.Equals("null"))
            {
                return null;
            }

            return val;
        }

        /// <summary>
        /// Builds a Dictionary&lt;TKey,TValue&gt; by reflection from two type names resolved with
        /// Type.GetType. It returns null when anything fails, such as a name that does not resolve
        /// and leaves a null type argument.
        /// </summary>
        public static System.Collections.IDictionary CreateDictionary(string TypeKey, string TypeValue)
        {
            string cName = "System.Collections.Generic.Dictionary`2";
            try
            {
                Type[] AT = new Type[2];

                Type TKey = System.Type.GetType(TypeKey);
                Type TValue = System.Type.GetType(TypeValue);


                // ECMFileUploadMetadata is mapped by hand when its name alone does not resolve,
                // since Type.GetType without an assembly-qualified name searches only the calling
                // assembly and mscorlib.
                if (TValue == null && string.Equals(TypeValue, "PrireNor.ContentManager.ECMFileUploadMetadata"))
                {                     
                    TValue = typeof(ECMFileUploadMetadata);
                }

                AT[0] = TKey;
                AT[1] = TValue;
                return (System.Collections.IDictionary)Activator.CreateInstance(Type.GetType(cName).MakeGenericType(AT));

            }
            catch (Exception)
            {

                return null;
            }

        }

        /// <summary>
        /// Decodes a value written as a class-name string followed by a payload whose layout
        /// depends on that name. The version is passed down to entity reads, where it selects the
        /// id width. Null data gives null.
        /// </summary>
        public static object GetValue(byte[] data, int version)
        {
            if (data == null)
                return null;

            BAObjectInputStream ois = null;

            var obj = default(object);
            try
            {
                ois = new BAObjectInputStream(data, false);

                var classType = ois.readString();
                // Generic entities are tested first, so they go to the GUID-based reader even if
                // their name also starts with the entity-class prefix checked next.
                var isbaseEntity = classType.EndsWith("GenericBaseEntity") || classType.EndsWith("GenericFileUploadRecord");
                if (isbaseEntity)
                {
                    // The adhoc reader reads a class name of its own, so the stream holds the type
                    // name twice.
                    obj = ReadAdhocEntity(ois);
                }
                else if (classType.StartsWith(@"PrireNor.EntityManager.Entities"))
                {
                    obj = ReadEntity(ois, version);
                }
                else if (classType.StartsWith(@"java.util.ArrayList") || classType.StartsWith(@"System.Collections.ArrayList"))
                {
                    // Array layout is an int count followed by that many entity records. Every
                    // element is read as an entity, each starting with its own class name or
                    // 'null'.
                    var size = ois.readInt();

                    var array = new ArrayList();
                    for (var i = 0; i < size; i++)
                    {
                        var entity = ReadEntity(ois, version);
                        array.Add(entity);
                    }
                    obj = array;
                }
                else if (classType.StartsWith(@"java.util.Date"))
                {
                    try
                    {
                        // The payload is Java-style milliseconds; any read or conversion error
                        // gives null instead of failing the whole value.
                        obj = convertJavaTimeInMillisToDateTime(ois.readLong());
                    }
                    catch (Exception)
                    {

                        obj = null;
                    }
                }
                else if (classType.EndsWith(@"ECMFileUploadMetadata"))
                {
                    var id = ois.readString();
                    var xpath = ois.readString();
                    var value = ois.readString();
                    var mdc = new ECMFileUploadMetadata();
                    mdc.setMetadataId(id);
                    mdc.setValue(value);
                    mdc.setXpath(xpath);
                    obj = mdc;

                }
                else if (classType.Contains("System.Collections.Generic.Dictionary"))
                {
                    // The stored key and value type names rebuild a Dictionary of the same generic
                    // types through CreateDictionary.
                    var originalKeyType = ois.readString();
                    var originalValueType = ois.readString();

                    var newTypeKey = originalKeyType;
                    var newTypevalue = originalValueType;

                    //Create a dictionary with the original Keys & Values dataypes
                    System.Collections.IDictionary Instance = CreateDictionary(newTypeKey, newTypevalue);

                    //Number of attribs
                    var nrAttrib = ois.readInt();

                    for (var i = 0; i < nrAttrib; i++)
                    {
                        // Each key and value is a nested byte array decoded by a recursive
                        // GetValue call with the same version.
                        var key = GetValue(ois.readBytes(), version);
                        var value = GetValue(ois.readBytes(), version);
                        Instance.Add(key, value);

                    }
                    obj = Instance;
                    
                    // Returns from inside the try; the finally block still closes the stream.
                    return obj;
                }
                else
                {
                    try
                    {
                        //validate if the object is a .NET Enumeration
                        if (typeof(System.Enum).IsAssignableFrom(Type.GetType(classType)))
                        {
                            Type targetType = Type.GetType(classType);
                            var name = ois.readString();

                            // Enum values are stored as the member name, and Enum.Parse here needs
                            // an exact, case-sensitive match.
                            obj = Enum.Parse(targetType, name);
                        }
                        else
                        {
                            // When the type name contains 'Byte', the object read here is passed
                            // through DecryptValidData before it is returned.
                            obj = ois.readObject();

                            //Decrypt in case the property is a CData to know how to show it in the history
                            if (classType.Contains("Byte"))
                                obj = PrireNor.PAL.historylog.CryptographyFacadeAdapter.DecryptValidData(obj);
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure in this generic branch yields null rather than an exception.
                        obj = null;
                    }
                }

                ois.close();
            }
            finally
            {
                if (ois != null)
                {
                    ois.close();
                }
            }


            return obj;
        }

        /// <summary>
        /// Writes an entity reference: the class name first. For a non-null entity it then writes
        /// the id as a long and the loaded and new flags, followed by the extra fields of file or
        /// letter upload records. A null entity is written as just the name 'null', which
        /// ReadEntity turns back into null. Errors are wrapped in PrireNorRuntimeException.
        /// </summary>
        public static void WriteEntity(BAObjectOutputStream oos, object obj)
        {
            try
            {
                //write class name
                string className = GetClassName(obj);
                oos.writeString(className);

                if (obj == null)
                    return;

                //write properties of base class
                var baseObj = (IBaseEntity) obj;
                oos.writeLong(baseObj.getId());
                oos.writeBoolean(baseObj.isLoaded());
                oos.writeBoolean(baseObj.isNew());

                //write additional parameters
                if (obj is IFileUploadRecord)
                    WriteFileUploadProperties(oos, (IFileUploadRecord) obj);
                else if (obj is ILetterUploadRecord)
                    WriteLetterUploadProperties(oos, (ILetterUploadRecord) obj);
            }
            catch (Exception ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
        }

        /// <summary>
        /// Get the class name of an entity instance
        /// Unless the Feature.DisableNonGeneratedEntities setting is enabled, a NonGenerated entity
        /// is written with the class name of the full entity
        /// </summary>
        private static string GetClassName(object obj)
        {
            string className = "null";
            if (obj != null)
            {
                // With the setting off (its default is false), a NonGeneratedEntity is written
                // under 'PrireNor.EntityManager.Entities.' plus its entity name, so readers see
                // the full entity's class name.
                className = obj.GetType().FullName;

                //Use the entity name for NonGenerated entities unless the setting Feature.DisableNonGeneratedEntities is enabled
                if(!Prirenor.Settings.CSettingsFactory.GetBoolean("Feature.DisableNonGeneratedEntities", false) && className == "PrireNor.EntityManager.Entities.NonGeneratedEntity")
                    className = "PrireNor.EntityManager.Entities." + ((IBaseEntity)obj).getEntityName();
            }
            
            return className;
        }

        /// <summary>
        /// Like WriteEntity, but GenericBaseEntity and GenericFileUploadRecord objects are written
        /// by GUID. The fields are instance GUID, entity GUID and a predefined-values flag, plus
        /// the property name only when the flag is true. This is the layout ReadAdhocEntity reads;
        /// other entities get the id, loaded and new fields.
        /// </summary>
        public static void WriteAdhocEntity(BAObjectOutputStream oos, string property, object obj)
        {
            try
            {
                //write class name
                string className = GetClassName(obj);
                oos.writeString(className);

                if (obj == null)
                    return;

                //write properties of base class
                var baseEntity = (IBaseEntity)obj;

                if (className.EndsWith(@"GenericBaseEntity") || className.EndsWith("GenericFileUploadRecord"))
                {
                    oos.writeString((baseEntity.GetGuid()).ToString());
                    oos.writeString((baseEntity.getGuidEnt()).ToString());

                    bool hasPredefinedValues = ((IGenericBaseEntity)baseEntity).HasPredefinedValues();
                    if (hasPredefinedValues)
                    {
                        oos.writeBoolean(true);
                        oos.writeString(property);
                    }
                    else
                    {
                        oos.writeBoolean(false);
                    }
                }
                else
                {
                    oos.writeLong(baseEntity.getId());
                    oos.writeBoolean(baseEntity.isLoaded());
                    oos.writeBoolean(baseEntity.isNew());
                }
            }
            catch (Exception ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
        }


        /// <summary>
        /// Reads the record written by WriteEntity and rebuilds the instance. Only version 4 reads
        /// the id as a 32-bit int; any other version reads a long, the width WriteEntity writes.
        /// </summary>
        private static IBaseEntity ReadEntity(BAObjectInputStream ois, int version)
        {
            try
            {
                var className = ois.readString();
                if (className==null || className.Equals(@"null"))
                    return null;

                var id = default(long);
                id = version == 4 ? Convert.ToInt64(ois.readInt()) : ois.readLong();

                //load other properties
                var loaded = ois.readBoolean();
                var isnew = ois.readBoolean();

                //read instance using reflection
                var entityType = className.Substring((className.LastIndexOf(".") + 1));
                // entityType is the text after the last dot, e.g.
                // 'PrireNor.EntityManager.Entities.Order' gives 'Order'. It is used only for plain
                // generated entities; upload records are created from the full class name.
                IBaseEntity tmp;

                // The suffix checks come before the prefix check, so upload record classes take
                // their own creation path and read their extra fields from the stream.
                if (className.EndsWith("FileUploadRecord"))
                {
                    tmp = BAPropertyUtils.createEntityInstance(className, id);
                    ReadFileUploadProperties(ois, (IFileUploadRecord) tmp, version);
                }
                else if (className.EndsWith(@"LetterUploadRecord"))
                {
                    tmp =
                        (IBaseEntity)
                            System.Activator.CreateInstance("PrireNor.EntityManager", className).Unwrap();
                    tmp.setId(id);
                    ReadLetterUploadProperties(ois, (ILetterUploadRecord) tmp, version);
                }
                else if (className.StartsWith(@"PrireNor.EntityManager.Entities."))
                {
                    tmp = BAPropertyUtils.createEntityInstance(entityType, id);
                }
                else
                    throw new ArgumentException("Unknown type: " + className);

                tmp.setLoaded(loaded);
                tmp.setNew(isnew);
                // Modified is cleared so an entity just read from the stream does not count as
                // changed.
                tmp.setModified(false);

                return tmp;
            }
            catch (Exception ex)
            {

              throw new PrireNorRuntimeException(ex);
            }
        }

        /// <summary>
        /// A letter record is written as a file upload record plus an int template id at the end,
        /// the order ReadLetterUploadProperties reads.
        /// </summary>
        private static void WriteLetterUploadProperties(BAObjectOutputStream oos, ILetterUploadRecord obj)
        {
            try
            {
                WriteFileUploadProperties(oos, (IFileUploadRecord)obj);
                oos.writeInt(obj.getIdTemplate());
            }
            catch (Exception ex)
            {
                
                throw new PrireNorRuntimeException(ex);
            }
        }

        /// <summary>
        /// Mirrors WriteFileUploadProperties. It reads the file name ('null' means none), then a
        /// byte array that is skipped and leaves Data null, then the parent entity record read
        /// recursively, and finally the attribute id.
        /// </summary>
        private static void ReadFileUploadProperties(BAObjectInputStream ois, IFileUploadRecord obj, int version)
        {
            try
            {
                var fileName = ois.readString();
                if (fileName!=null && fileName.Equals("null"))
                {
                    fileName = null;
                }

                obj.setFileName(fileName);

                //not get the data, just move with the stream
                ois.readBytes();
                obj.setData(null);

                obj.setParentEntity(ReadEntity(ois, version));
                obj.setIdAttrib(ois.readInt());

                var classname = obj.GetType().FullName;
                // ECMFileUploadRecord instances are rejected after their fields are read; the
                // catch below wraps the ArgumentException in PrireNorRuntimeException.
                if(classname.EndsWith(@"ECMFileUploadRecord"))
                {
                    throw new ArgumentException("Invalid ECMFILEUploadRecord set xpath");
                
                }

                
            }
            catch (Exception ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
        }

        private static void ReadLetterUploadProperties(BAObjectInputStream ois, ILetterUploadRecord obj, int version)
        {
            try
            {
                ReadFileUploadProperties(ois, obj, version);

                //id Template
                obj.setIdTemplate(ois.readInt());
            }
            catch (Exception ex)
            {

                throw new PrireNorRuntimeException(ex);
            }
        }

        /// <summary>
        /// Writes only the file name, a null byte array in place of the content, the parent entity
        /// reference and the attribute id; file data is never serialized here.
        /// </summary>
        private static void WriteFileUploadProperties(BAObjectOutputStream oos, IFileUploadRecord obj)
        {
            try
            {
                var fileName = obj.getFileName();
                if (fileName == null)
                {
                    fileName = "null";
                }

                oos.writeString(fileName);

                //Case do not writo data, just the length
                oos.writeBytes(null);

                //write parent entity
                var parentEntity = (IBaseEntity) obj.getParentEntity();
                WriteEntity(oos, parentEntity);

                oos.writeInt(obj.getIdAttrib());

                var classname = obj.GetType().FullName;
                // As on the read side, an ECMFileUploadRecord raises ArgumentException, here after
                // its fields are already on the stream.
                if (classname.EndsWith(@"ECMFileUploadRecord"))
                {
                    throw new ArgumentException("Invalid ECMFileUploadRecord set xpath");

                }
            }
            catch (Exception ex)
            {

                throw new PrireNorRuntimeException(ex);
            }
        }

        /// <summary>
        /// Reads the layout from WriteAdhocEntity. With predefined values the entity is created
        /// from both GUIDs and the property name. Otherwise createEntityInstance gets a flag that
        /// is true only for GenericFileUploadRecord. Guid.Parse throws on malformed text, which
        /// surfaces as PrireNorRuntimeException.
        /// </summary>
        private static IBaseEntity ReadAdhocEntity(BAObjectInputStream ois)
        {
            try
            {
                var className = ois.readString();
                if (className == null || className.Equals("null")) return null;
                var guid = Guid.Parse(ois.readString());
                var guidEntity = Guid.Parse(ois.readString());

                bool hasPredefinedValues = ois.readBoolean();
                IBaseEntity tmp = null; 
                if(hasPredefinedValues)
                {
                    string property = ois.readString();
                    tmp = BAPropertyUtils.createPredefinedEntityInstance(guidEntity, guid, property);
                }
                else 
                { 
                    if(className.EndsWith(@"GenericFileUploadRecord")){
                        tmp = BAPropertyUtils.createEntityInstance(guidEntity, guid, true);
                    }else{
                        tmp = BAPropertyUtils.createEntityInstance(guidEntity, guid, false);
                    }
                }
                ((IGenericBaseEntity)tmp).SetGuidEnt(guidEntity);
                return tmp;
            }
            catch (Exception ex)
            {

                throw new PrireNorRuntimeException(ex);
            }
        }

        #endregion
    }
}
