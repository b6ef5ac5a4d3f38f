/*
 * Maps one catalog object row to and from the Oracle object type that PrirenorCatalogFactory
 * registers, with one property per mapped attribute. When a value is sent, the provider calls
 * FromCustomObject to copy the properties into the native object. When a value is read, the
 * provider asks the factory for an empty instance and calls ToCustomObject to fill it. Null
 * returns an instance whose IsNull is true, so a database null can be bound instead.
 */
using System;

using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;


namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    public class PrirenorCatalog : INullable, IOracleCustomType
    {

        #region Members

        /// <summary>
        /// Set to true only through Null; instances built with new or by the factory report IsNull
        /// as false.
        /// </summary>
        private bool _objectIsNull;

        [OracleObjectMapping("GUIDOBJECT")]
        public string GuidObject { get; set; }

        [OracleObjectMapping("GUIDOBJECTPARENT")]
        public string GuidObjectParent { get; set; }

        [OracleObjectMapping("OBJNAME")]
        public string ObjName { get; set; }
        [OracleObjectMapping("OBJCONTENT")]
        public byte[] ObjContent { get; set; }

        [OracleObjectMapping("OBJTYPE")]
        public int ObjType { get; set; }

        [OracleObjectMapping("OBJTYPENAME")]
        public string ObjTypeName { get; set; }

        [OracleObjectMapping("DEPLOYONPARENT")]
        public short DeployOnParent { get; set; }

        /// <summary>
        /// A plain DateTime, not a nullable one, so an unset value is written as DateTime.MinValue.
        /// </summary>
        [OracleObjectMapping("MODIFIEDDATE")]
        public DateTime ModifiedDate { get; set; }

        [OracleObjectMapping("MODIFIEDBYUSER")]
        public string ModifiedByUser { get; set; }

        [OracleObjectMapping("MTDVERSION")]
        public int MtdVersion { get; set; }

        [OracleObjectMapping("ROOTOBJECT")]
        public string RootObject { get; set; }

        [OracleObjectMapping("CHANGESETID")]
        public int ChangeSetId { get; set; }

        [OracleObjectMapping("OBJCONTENTRESOLVED")]
        public byte[] ObjContentResolved { get; set; }

        [OracleObjectMapping("DELETED")]
        public short Deleted { get; set; }

        [OracleObjectMapping("CONTENTFORMAT")]
        public short ContentFormat { get; set; }

        [OracleObjectMapping("UPDATECONTENT")]
        public short UpdateContent { get; set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns a new instance on every access; its mapped properties stay at their defaults.
        /// </summary>
        public static PrirenorCatalog Null
        {
            get
            {
                var prirenorCatalog = new PrirenorCatalog
                {
                    _objectIsNull = true
                };
                return prirenorCatalog;
            }
        }

        public bool IsNull
        {
            get { return _objectIsNull; }
        }

        #endregion

        /// <summary>
        /// Strings that are null or empty are skipped and their attributes left unset. The numbers,
        /// the date and both byte arrays are written every time, even at their defaults, so an
        /// unset ObjType goes out as 0 and an unset ModifiedDate as DateTime.MinValue.
        /// </summary>
        public void FromCustomObject(OracleConnection con, IntPtr pUdt)
        {
            if (!string.IsNullOrEmpty(GuidObject))
            {
                OracleUdt.SetValue(con, pUdt, "GUIDOBJECT", GuidObject);
            }
            if (!string.IsNullOrEmpty(GuidObjectParent))
            {
                OracleUdt.SetValue(con, pUdt, "GUIDOBJECTPARENT", GuidObjectParent);
            }

            if (!string.IsNullOrEmpty(ObjName))
            {
                OracleUdt.SetValue(con, pUdt, "OBJNAME", ObjName);
            }
            // Unlike the string attributes, this is written even when ObjContent is null, and the
            // same holds for OBJCONTENTRESOLVED below.
            OracleUdt.SetValue(con, pUdt, "OBJCONTENT", ObjContent);
            OracleUdt.SetValue(con, pUdt, "OBJTYPE", ObjType);
            if (!string.IsNullOrEmpty(ObjTypeName))
            {
                OracleUdt.SetValue(con, pUdt, "OBJTYPENAME", ObjTypeName);
            }
            OracleUdt.SetValue(con, pUdt, "DEPLOYONPARENT", DeployOnParent);
            OracleUdt.SetValue(con, pUdt, "MODIFIEDDATE", ModifiedDate);
            if (!string.IsNullOrEmpty(ModifiedByUser))
            {
                OracleUdt.SetValue(con, pUdt, "MODIFIEDBYUSER", ModifiedByUser);
            }
            OracleUdt.SetValue(con, pUdt, "MTDVERSION", MtdVersion);
            if (!string.IsNullOrEmpty(RootObject))
            {
                OracleUdt.SetValue(con, pUdt, "ROOTOBJECT", RootObject);
            }
            OracleUdt.SetValue(con, pUdt, "CHANGESETID", ChangeSetId);
            OracleUdt.SetValue(con, pUdt, "OBJCONTENTRESOLVED", ObjContentResolved);
            OracleUdt.SetValue(con, pUdt, "DELETED", Deleted);
            OracleUdt.SetValue(con, pUdt, "CONTENTFORMAT", ContentFormat);
            OracleUdt.SetValue(con, pUdt, "UPDATECONTENT", UpdateContent);
        }

        /// <summary>
        /// Strings and byte arrays are read with as, so a null or differently typed value leaves
        /// the property null. The int, short and DateTime attributes use direct casts, and these
        /// throw if the value comes back null or boxed as any other type.
        /// </summary>
        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
            GuidObject = OracleUdt.GetValue(con, pUdt, "GUIDOBJECT") as string;
            GuidObjectParent = OracleUdt.GetValue(con, pUdt, "GUIDOBJECTPARENT") as string;
            ObjName = OracleUdt.GetValue(con, pUdt, "OBJNAME") as string;
            ObjContent = OracleUdt.GetValue(con, pUdt, "OBJCONTENT") as byte[];
            // Unboxing needs the exact boxed type, so a value the provider returned as decimal,
            // for example, would throw here instead of being converted.
            ObjType = (int)OracleUdt.GetValue(con, pUdt, "OBJTYPE");
            ObjTypeName = OracleUdt.GetValue(con, pUdt, "OBJTYPENAME") as string;
            DeployOnParent = (short)OracleUdt.GetValue(con, pUdt, "DEPLOYONPARENT");
            ModifiedDate = (DateTime)OracleUdt.GetValue(con, pUdt, "MODIFIEDDATE");
            ModifiedByUser = OracleUdt.GetValue(con, pUdt, "MODIFIEDBYUSER") as string;
            MtdVersion = (int)OracleUdt.GetValue(con, pUdt, "MTDVERSION");
            RootObject = OracleUdt.GetValue(con, pUdt, "ROOTOBJECT") as string;
            ChangeSetId = (int)OracleUdt.GetValue(con, pUdt, "CHANGESETID");
            ObjContentResolved = OracleUdt.GetValue(con, pUdt, "OBJCONTENTRESOLVED") as byte[];
            Deleted = (short)OracleUdt.GetValue(con, pUdt, "DELETED");
            ContentFormat = (short)OracleUdt.GetValue(con, pUdt, "CONTENTFORMAT");
            UpdateContent = (short)OracleUdt.GetValue(con, pUdt, "UPDATECONTENT");
        }
    }

    /// <summary>
    /// Lets the provider build a PrirenorCatalog when it meets the Oracle type BABIZAGICATALOGTYPE.
    /// </summary>
    [OracleCustomTypeMapping("BABIZAGICATALOGTYPE")]
    public class PrirenorCatalogFactory : IOracleCustomTypeFactory
    {
        /// <summary>
        /// Called by the provider for each object of this type it reads. The instance starts empty,
        /// with IsNull false, and ToCustomObject then fills it.
        /// </summary>
        public IOracleCustomType CreateObject()
        {
            var bzCatalog = new PrirenorCatalog();
            return bzCatalog;
        }
    }
}
