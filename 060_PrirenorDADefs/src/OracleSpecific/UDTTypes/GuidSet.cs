namespace Prirenor.DA.Defs.OracleSpecific.UDTTypes
{
    using System;
    using Oracle.DataAccess.Client;
    using Oracle.DataAccess.Types;

    /// <summary>
    /// One guid of a BAGUIDLISTTYPELIST collection (element type BAGUIDLISTTYPE), held as the 36-character
    /// text the database keeps for guids.
    /// </summary>
    public class GuidSet : INullable, IOracleCustomType
    {
        [OracleObjectMapping("GUIDOBJECT")]
        public string GuidObject { get; set; }

        public bool IsNull
        {
            get { return false; }
        }

        public void FromCustomObject(OracleConnection con, IntPtr pUdt)
        {
            OracleUdt.SetValue(con, pUdt, "GUIDOBJECT", this.GuidObject);
        }

        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
            this.GuidObject = (string)OracleUdt.GetValue(con, pUdt, "GUIDOBJECT");
        }
    }

    /// <summary>
    /// Maps BAGUIDLISTTYPE, the element type of BAGUIDLISTTYPELIST.
    /// </summary>
    [OracleCustomTypeMapping("BAGUIDLISTTYPE")]
    public class GuidSetFactory : IOracleCustomTypeFactory
    {
        public IOracleCustomType CreateObject()
        {
            return new GuidSet();
        }
    }

    /// <summary>
    /// Maps BAGUIDLISTTYPELIST, the collection the Oracle provider binds for an array parameter of
    /// that type name (COracleDataProviderBase).
    /// </summary>
    [OracleCustomTypeMapping("BAGUIDLISTTYPELIST")]
    public class GuidSetListFactory : IOracleArrayTypeFactory
    {
        public Array CreateArray(int numElems)
        {
            return new GuidSet[numElems];
        }

        public Array CreateStatusArray(int numElems)
        {
            return null;
        }

        /// <summary>
        /// The elements for a list of guids, in order.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<GuidSet> BuildGuidListStructured(System.Collections.Generic.IEnumerable<Guid> ids)
        {
            foreach (Guid id in ids)
            {
                yield return new GuidSet { GuidObject = id.ToString() };
            }
        }
    }
}
