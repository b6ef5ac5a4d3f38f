namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Client;
    using global::Oracle.DataAccess.Types;

    /// <summary>
    /// A single reference of an object in the catalog.
    /// </summary>
    public class Reference : INullable, IOracleCustomType
    {
        #region Fields
        private bool _objectIsNull;
        #endregion

        #region Properties
        /// <summary>
        /// Entity name where this reference appear (If any).
        /// </summary>
        [OracleObjectMapping("ROOTOBJECT")]
        public string RootObject { get; set; }

        /// <summary>
        /// The guid of the referenced object.
        /// </summary>
        [OracleObjectMapping("GUIDPOINTER")]
        public string GuidPointer { get; set; }

        /// <summary>
        /// The HashGuid of the object referencing the target object.
        /// </summary>
        [OracleObjectMapping("GUIDOBJECTREF")]
        public string GuidObjectRef { get; set; }

        /// <summary>
        /// The guid of the object being referenced.
        /// </summary>
        [OracleObjectMapping("GUIDOBJECTTARGET")]
        public string GuidObjectTarget { get; set; }

        public static Reference Null
        {
            get
            {
                Reference obj = new Reference();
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
        /// <summary>
        /// Each guid attribute is written only when non-empty. An empty string therefore reaches
        /// the database as an unset attribute, not as an empty value.
        /// </summary>
        public void FromCustomObject(OracleConnection con, IntPtr pUdt)
        {
            if (!string.IsNullOrEmpty(this.RootObject))
            {
                OracleUdt.SetValue(con, pUdt, "ROOTOBJECT", this.RootObject);
            }

            if (!string.IsNullOrEmpty(this.GuidPointer))
            {
                OracleUdt.SetValue(con, pUdt, "GUIDPOINTER", this.GuidPointer);
            }

            if (!string.IsNullOrEmpty(this.GuidObjectRef))
            {
                OracleUdt.SetValue(con, pUdt, "GUIDOBJECTREF", this.GuidObjectRef);
            }

            if (!string.IsNullOrEmpty(this.GuidObjectTarget))
            {
                OracleUdt.SetValue(con, pUdt, "GUIDOBJECTTARGET", this.GuidObjectTarget);
            }
        }

        /// <summary>
        /// Left empty, so a Reference fetched from the database has all properties null.
        /// </summary>
        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
        }
        #endregion
    }
}
