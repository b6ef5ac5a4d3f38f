/*
 * Packs one tag entry for sending to an Oracle object with five string attributes and a DELETED
 * flag. FromCustomObject writes each string only when it is non-empty, but it always writes
 * DELETED. ToCustomObject reads nothing back, so data flows only from .NET to Oracle. TagValueList
 * batches entries into one collection parameter.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Client;
    using global::Oracle.DataAccess.Types;

    public class TagValue : INullable, IOracleCustomType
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

        [OracleObjectMapping("TAGTYPE")]
        public string TagType { get; set; }

        [OracleObjectMapping("TAGNAME")]
        public string TagName { get; set; }

        [OracleObjectMapping("TAGGEDOBJECT")]
        public string TaggedObject { get; set; }

        [OracleObjectMapping("VALUE")]
        public string Value { get; set; }

        /// <summary>
        /// Kept as a short; an entry whose Deleted is never set is sent with 0.
        /// </summary>
        [OracleObjectMapping("DELETED")]
        public short Deleted { get; set; }

        public static TagValue Null
        {
            get
            {
                TagValue obj = new TagValue();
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
            // Each string follows the same rule: a null or empty value leaves its attribute unset.
            // For example, TagName "color" with Value "" writes TAGNAME and DELETED only.
            if (!string.IsNullOrEmpty(this.RootObject))
            {
                OracleUdt.SetValue(con, pUdt, "ROOTOBJECT", this.RootObject);
            }

            if (!string.IsNullOrEmpty(this.TagType))
            {
                OracleUdt.SetValue(con, pUdt, "TAGTYPE", this.TagType);
            }

            if (!string.IsNullOrEmpty(this.TagName))
            {
                OracleUdt.SetValue(con, pUdt, "TAGNAME", this.TagName);
            }

            if (!string.IsNullOrEmpty(this.TaggedObject))
            {
                OracleUdt.SetValue(con, pUdt, "TAGGEDOBJECT", this.TaggedObject);
            }

            if (!string.IsNullOrEmpty(this.Value))
            {
                OracleUdt.SetValue(con, pUdt, "VALUE", this.Value);
            }

            // Written unconditionally, so DELETED always takes the property's value, even when
            // every string was skipped.
            OracleUdt.SetValue(con, pUdt, "DELETED", this.Deleted);
        }

        /// <summary>
        /// Reads no attributes, so driver-built instances keep default values.
        /// </summary>
        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
        }
        #endregion
    }
}
