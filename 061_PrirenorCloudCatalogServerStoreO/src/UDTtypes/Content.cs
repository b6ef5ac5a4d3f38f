/*
 * Packs one object's content for sending to an Oracle object with ROOTOBJECT, GUIDOBJECT, two
 * binary content attributes and a REMOVEEXPANDEDCONTENT flag. FromCustomObject copies the
 * properties into the driver's object. ToCustomObject copies nothing, so data flows only from .NET
 * to Oracle. ContentList batches many of these into one collection parameter.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Client;
    using global::Oracle.DataAccess.Types;

    public class Content : INullable, IOracleCustomType
    {
        #region Fields
        /// <summary>
        /// Set only on the instance returned by Null.
        /// </summary>
        private bool _objectIsNull;
        #endregion

        #region Properties
        [OracleObjectMapping("ROOTOBJECT")]
        public string RootObject { get; set; }

        [OracleObjectMapping("GUIDOBJECT")]
        public string GuidObject { get; set; }

        [OracleObjectMapping("OBJCONTENTEXPANDED")]
        public byte[] ObjContentExpanded { get; set; }

        [OracleObjectMapping("OBJCONTENTRESOLVED")]
        public byte[] ObjContentResolved { get; set; }

        /// <summary>
        /// Kept as a short rather than bool; if it is never set, it is sent as 0.
        /// </summary>
        [OracleObjectMapping("REMOVEEXPANDEDCONTENT")]
        public short RemoveExpandedContent { get; set; }

        public static Content Null
        {
            get
            {
                Content obj = new Content();
                obj._objectIsNull = true;
                return obj;
            }
        }
        public bool IsNull
        {
            get
            {
                return this._objectIsNull;
            }
        }
        #endregion

        #region Custom methods

        public void FromCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // A null or empty string leaves the attribute unset. For example, RootObject "" with
            // GuidObject "g1" writes only GUIDOBJECT.
            if (!string.IsNullOrEmpty(this.RootObject))
            {
                OracleUdt.SetValue(con, pUdt, "ROOTOBJECT", this.RootObject);
            }

            if (!string.IsNullOrEmpty(this.GuidObject))
            {
                OracleUdt.SetValue(con, pUdt, "GUIDOBJECT", this.GuidObject);
            }

            // RemoveExpandedContent is always written, so the database attribute takes the
            // value the property holds.
            OracleUdt.SetValue(con, pUdt, "REMOVEEXPANDEDCONTENT", this.RemoveExpandedContent);
            // Both byte arrays are passed as the properties hold them, without the empty check
            // that the string attributes get.
            OracleUdt.SetValue(con, pUdt, "OBJCONTENTEXPANDED", this.ObjContentExpanded);
            OracleUdt.SetValue(con, pUdt, "OBJCONTENTRESOLVED", this.ObjContentResolved);
        }

        /// <summary>
        /// Reads no attributes, so an instance built by the driver keeps default property values.
        /// </summary>
        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
        }
        #endregion
    }
}
