namespace PrireNor.EntityManager.Entities;

using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.Util;
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using LanguageExt;

/// <summary>
/// FileUploadRecord class, represent a file upload into entity manager
/// </summary>
[Serializable()]
public class FileUploadRecord : BaseEntity, ISerializable, IFileUploadRecord
{
    /// <summary>
    /// The file name
    /// </summary>
    public string fileName;

    /// <summary>
    /// The file content read as bytes
    /// </summary>
    private sbyte[] data;

    /// <summary>
    /// The parent Entity object
    /// </summary>
    private BaseEntity parentEntity;

    /// <summary>
    /// Id of the attribute related
    /// </summary>
    public int idAttrib;

    /// <summary>
    /// Document type of the file
    /// </summary>
    public Guid? IdContentType;

    /// <summary>
    /// Gets or sets the data source for this file.
    /// </summary>
    public StorageSource DataSource { get; set; }

    /// <summary>
    /// Get a type (not used in upload archives)</summary>
    public override int? getEntityType()
    {
        // File uploads have no entity type, so this always throws.
        throw new PrireNor.Defs.RuntimeException("This method has no use in FileUploads");
    }

    /// <summary>
    /// Default Constructor</summary>
    public FileUploadRecord()
    {
        // Every new record gets a freshly generated key as its id, including records that are then
        // filled in by deserialization.
        setId(BAKeyGenerator.getKey());
    }

    /// <summary>
    /// Default Constructor with key generator</summary>
    public FileUploadRecord(Prirenor.Interfaces.Persistence.IKeyGenerator keyGenerator)
    {
        setId(BAKeyGenerator.getKey(keyGenerator));
    }

    /// <summary>
    /// Gets the name of the file</summary>
    /// <returns>
    /// The file name
    /// </returns>
    public string getFileName()
    {
        return fileName;
    }

    /// <summary>
    /// Gets the entity name
    /// </summary>
    /// <returns>
    /// The entity name
    /// </returns>
    public override string getEntityName()
    {
        return "FileUploadRecord";
    }

    /// <summary>
    /// Sets the filename</summary>
    /// <param name="fileName">
    /// The fileName to set
    /// </param>
    public void setFileName(string fileName)
    {
        // The file is renamed on disk through the storage class chosen by content type before the
        // field changes, so a failed rename leaves the old name in place. The record is still
        // marked as modified.
        setModified(true);
        DA.FileUploadDAFactory.getFileUploadDA(getIdContentType()).ChangeFileNameOnDisk(this, fileName);
        this.fileName = fileName;
    }

    /// <summary>
    /// Gets the file data</summary>
    /// <returns>
    /// An array with the file data if exists
    /// </returns>
    public sbyte[] getData()
    {
        // A record without a file name returns null and never touches storage.
        if (fileName == null)
        {
            return null;
        }
        // An empty array is treated like a missing one, so a zero-byte file is reloaded from
        // storage on every call. A loaded array is cached.
        if (data == null || data.Length == 0)
        {
            data = DA.FileUploadDAFactory.getFileUploadDA(getIdContentType()).getContents(this);
        }

        return data;
    }

    /// <summary>
    /// Sets the file data</summary>
    /// <param name="data">
    /// The data to set
    /// </param>
    public void setData(sbyte[] data)
    {
        // A missing file name is passed as an empty string to the size check and the scan, where
        // it is only used for messages and checks.
        var fileNameResult = fileName ?? "";
        // The size check and the security scan both run before the data is stored, so rejected
        // content never replaces the current data or marks the record as modified.
        VerifyUploadMaxFileSize(data, fileNameResult);

        PrireNor.EntityManager.EntityManager.Entities.FileSecurityScan.FileScan(data, fileNameResult);

        setModified(true);
        this.data = data;
    }

    /// <summary>
    /// Verifies if the data size is in the acceptable range, setted in web.config key
    /// "UploadMaxFileSize" for a max size
    /// </summary>
    /// <param name="data">The data to save</param>
    /// <param name="fileName">The file name</param>
    public static void VerifyUploadMaxFileSize(sbyte[] data, string fileName)
    {
        // The limit is read from the UploadMaxFileSize setting on every call. Null data passes,
        // and a file exactly at the limit is accepted.
        if (data != null && data.Length > Convert.ToInt32(Prirenor.Settings.CSettingsFactory.Settings["UploadMaxFileSize"]))
        {
            throw new FileUploadRecordMaxSizeException(PrireNor.Defs.BaseApplicationException.ENumberError.FileUploadRecord_FileTooBig, (string)string.Format(Prirenor.UtilCommon.CResources.GetResourceString("FileUploadRecord_FileTooBig", "File '{0}' is too big ({1} bytes). Please reduce its size or try to upload a smaller file."), fileName, data.Length));
        }
    }

    /// <summary>
    /// Gets the parent entity</summary>
    /// <returns>
    /// A BaseEntity object with the parent entity
    /// </returns>
    public IBaseEntity getParentEntity()
    {
        return parentEntity;
    }

    /// <summary>
    /// Sets the parent entity of the file upload</summary>
    /// <param name="parentEntity">
    /// The parentEntity to set
    /// </param>
    public void setParentEntity(IBaseEntity parentEntity)
    {
        // The parent must be a BaseEntity. Any other IBaseEntity throws an InvalidCastException
        // here.
        this.parentEntity = (BaseEntity)parentEntity;
    }

    /// <summary>
    /// Gets the id attribute where this file is uploaded inside the parent entity</summary>
    /// <returns>
    /// The idAttrib value
    /// </returns>
    public int getIdAttrib()
    {
        return idAttrib;
    }

    /// <summary>
    /// Sets the id attribute where the file is uploaded</summary>
    /// <param name="idAttrib">
    /// The idAttrib to set
    /// </param>
    public void setIdAttrib(int idAttrib)
    {
        this.idAttrib = idAttrib;
    }

    /// <summary>
    /// Gets the file document type</summary>
    /// <returns>
    /// The document type
    /// </returns>
    public Guid? getIdContentType()
    {
        return IdContentType;
    }

    /// <summary>
    /// Sets the file document type</summary>
    /// <param name="idContentType">
    /// The document type to set
    /// </param>
    public void setIdContentType(Guid? idContentType)
    {
        IdContentType = idContentType;
    }

    /// <summary>
    /// Add a relation to a Base Entity in the path spicified by the method, This method is not supported for files
    /// </summary>
    /// <param name="path">
    /// The path to add  the relation
    /// </param>
    /// <param name="id">
    /// The id of the object to add
    /// </param>
    /// <returns>
    /// An IBaseEntity object with the added base entity
    /// </returns>
    public override IBaseEntity addRelation(string path, long id)
    {
        // Files cannot hold relations, so both relation methods always throw.
        throw new NotSupportedException();
    }

    /// <summary>
    /// Prepare a relation with the entity specified but doesn't add the entity to the collection
    /// This method is not supported for files.
    /// </summary>
    /// <param name="path">
    /// The path to add  the relation
    /// </param>
    /// <param name="id">
    /// The id of the object to add
    /// </param>
    /// <param name="createBackRelationScopeAction">
    /// True if we want to create the back relation
    /// </param>
    /// <param name="createHistoryLogActions"></param>
    /// <param name="isAttach">Is attached entity</param>
    /// <returns>
    /// An IBaseEntity object with the added base entity
    /// </returns>
    public override IBaseEntity addRelationWithId(string path, long id, bool createBackRelationScopeAction, bool createHistoryLogActions, bool isAttach)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Not applicable for file uploads</summary>
    /// <returns>
    /// -1
    /// </returns>
    public override int getIdEnt()
    {
        // -1 means a file upload belongs to no entity definition.
        return -1;
    }

    /// <summary>
    /// Not applicable for file uploads</summary>
    /// <returns>
    /// Guid.Empty
    /// </returns>
    public override Guid getGuidEnt()
    {
        return Guid.Empty;
    }

    /// <summary>
    /// A file upload owns no fact collection (as the stakeholder and key-value records).</summary>
    public override string GetFactOwnerAttribute(string factKey)
    {
        throw new InvalidOperationException("Operation GetFactOwnerAttribute is not allowed in this context.");
    }

    public override bool ExistsFactOwnerAttribute(string factKey)
    {
        throw new InvalidOperationException("Operation ExistsFactOwnerAttribute is not allowed in this context");
    }

    /// <summary>
    /// Gets the surrogate key
    /// </summary>
    /// <returns>
    /// The surrogate key name
    /// </returns>
    public override string getSurrogateKey()
    {
        return "idFileUploadRecord";
    }

    /// <summary>
    /// Write the file upload data in XML</summary>
    /// <returns>
    /// Empty XML
    /// </returns>
    public override string toXML()
    {
        // Only an empty element is written. No file fields are included in the XML.
        var sb = new StringBuilder();
        sb.Append("<FileUploadRecord>");
        sb.Append("</FileUploadRecord>");
        return sb.ToString();
    }

    /// <summary>
    /// Constructor used for doing the deserialization of an object from an stream</summary>
    /// <param name="info">
    /// The serialization information
    /// </param>
    /// <param name="context">
    /// Streaming context
    /// </param>
    public FileUploadRecord(SerializationInfo info, StreamingContext context)
        : this()
    {
        this.fileName = info.GetString("fileName");
        this.data = (sbyte[])info.GetValue("data", typeof(sbyte[]));

        // The parent is rebuilt from its entity name and id as a new instance, not as the same
        // object. The id is read as Int32 while GetObjectData stores the parent's getId result, so
        // the two types must agree.
        int idEnt = info.GetInt32("idEntity");
        string entityName = info.GetString("entName");
        this.parentEntity = (BaseEntity)BAPropertyUtils.createEntityInstance(entityName, (long)idEnt);

        this.idAttrib = info.GetInt32("idAttrib");
    }

    /// <summary>
    /// Do the Serialization of an object in a serialization information object</summary>
    /// <param name="info">
    /// The serialization information
    /// </param>
    /// <param name="context">
    /// Streaming context
    /// </param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("fileName", fileName);
        info.AddValue("data", data);
        // The parent entity must be set before serializing, or this throws a
        // NullReferenceException. The content type and data source are not written, so they come
        // back empty after deserialization.
        info.AddValue("idEntity", parentEntity.getId());
        info.AddValue("entName", parentEntity.getEntityName());
        info.AddValue("idAttrib", idAttrib);
    }

    /// <summary>
    /// Get X path value
    /// </summary>
    /// <param name="xPathTokenizer">
    /// The tokenizer to use in the extraction
    /// </param>
    /// <returns>
    /// The value associated in the xPath
    /// </returns>
    public override object getXPath(PropertyTokenizer xPathTokenizer)
    {
        var prop = xPathTokenizer.getCurrentPath().ToUpper();
        switch (prop)
        {
            case "FILENAME":
                return getFileName();
            case "DATA":
                return getData();
            default:
                return base.getXPath(xPathTokenizer);
        }
    }

    /// <summary>
    /// Check if an entity contains a property
    /// </summary>
    /// <param name="propertyName">The property name to check</param>
    /// <returns>True if the property exist, False otherwise</returns>
    public override bool containsAttribute(string propertyName)
    {
        var result = false;
        // This check is case-sensitive and uses the mixed-case "parentEntity", while the property
        // accessors lower-case their names. Names not in the list are passed to the base class,
        // and any failure there counts as not found.
        var propertiesList = new List<string>() { "id", "idattrib", "data", "filename", "parentEntity" };

        if (!propertiesList.Contains(propertyName))
        {
            if (Prelude.Try(() => base.containsAttribute(propertyName)).IfFail(false))
                result = true;
        }
        else
            result = true;

        return result;
    }

    protected override object GetPropertyValueByName(string propertyName)
    {
        switch (propertyName.ToLower())
        {
            case "id":
                return getId();
            case "idattrib":
                return getIdAttrib();
            case "data":
                return getData();
            case "filename":
                return getFileName();
            case "parententity":
                return getParentEntity();
            case "idcontenttype":
                return getIdContentType();
        }
        return base.GetPropertyValueByName(propertyName);
    }

    /// <summary>
    /// Sets a Property value by PropertyName
    /// </summary>
    /// <param name="propertyName">The name of the property to set</param>
    /// <param name="newValue">The new value for the property </param>
    public override void SetPropertyValue(string propertyName, object newValue)
    {
        switch (propertyName.ToLower())
        {
            case "id":
                setId(Convert.ToInt64(newValue));
                return;
            case "idattrib":
                // The value must be a boxed int.
                setIdAttrib((int)newValue);
                return;
            case "data":
                // Setting data through this path also runs the size check and the security scan.
                setData((sbyte[])newValue);
                return;
            case "filename":
                setFileName((string)newValue);
                return;
            case "parententity":
                setParentEntity((IBaseEntity)newValue);
                return;
            case "idcontenttype":
                setIdContentType((Guid?)newValue);
                return;
        }
        base.SetPropertyValue(propertyName, newValue);
    }

    /// <summary>
    /// Unlike the value accessors, unknown names throw here instead of falling back to the base
    /// class.
    /// </summary>
    public override string GetPropertyTypeString(string propertyName)
    {
        switch (propertyName.ToLower())
        {
            case "id":
                return getId().GetType().FullName;
            case "idattrib":
                return typeof(int).FullName;
            case "idcontenttype":
                return typeof(Guid).FullName;
            case "parententity":
                // With no parent set, the generic entity type name is reported.
                if (parentEntity != null)
                    return parentEntity.getClassName();
                else
                    return "PrireNor.EntityManager.Entities.NonGeneratedEntity";
            case "filename":
                return typeof(string).FullName;
            case "data":
                // The type is reported as byte[], although the field stores sbyte[].
                return typeof(byte[]).FullName;
        }
        throw new Exception("Invalid property name");
    }
}
