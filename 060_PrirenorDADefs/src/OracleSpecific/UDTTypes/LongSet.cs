namespace Prirenor.DA.Defs.OracleSpecific.UDTTypes
{
    using System;
    using Oracle.DataAccess.Client;
    using Oracle.DataAccess.Types;

    /// <summary>
    /// One number of a BALISTTABLE collection; its one attribute is BALISTNUMBER, which the SQL reads
    /// with "SELECT BAlistNumber from TABLE(...)".
    /// </summary>
    public class LongSet : INullable, IOracleCustomType
    {
        [OracleObjectMapping("BALISTNUMBER")]
        public long ListNumber { get; set; }

        public bool IsNull
        {
            get { return false; }
        }

        public void FromCustomObject(OracleConnection con, IntPtr pUdt)
        {
            OracleUdt.SetValue(con, pUdt, "BALISTNUMBER", this.ListNumber);
        }

        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
            this.ListNumber = Convert.ToInt64(OracleUdt.GetValue(con, pUdt, "BALISTNUMBER"));
        }
    }

    /// <summary>
    /// Maps BALISTTABLE, the integer list type (TableParameter) that the Oracle provider binds for
    /// an array parameter of any type name but BAGUIDLISTTYPELIST.
    /// </summary>
    [OracleCustomTypeMapping("BALISTTABLE")]
    public class LongSetListFactory : IOracleArrayTypeFactory
    {
        public Array CreateArray(int numElems)
        {
            return new LongSet[numElems];
        }

        public Array CreateStatusArray(int numElems)
        {
            return null;
        }

        /// <summary>
        /// The elements for a list of numbers, in order.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<LongSet> BuildLongListStructured(System.Collections.Generic.IEnumerable<long> ids)
        {
            foreach (long id in ids)
            {
                yield return new LongSet { ListNumber = id };
            }
        }
    }
}
