/*
 * Wraps an array of ComposedGuidSet so it travels to and from Oracle as a single collection value.
 * The whole array is read or written at index 0. A private flag, set only by Null, marks the
 * instance that represents database NULL.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Client;
    using global::Oracle.DataAccess.Types;

    public class ComposedGuidSetList : INullable, IOracleCustomType
    {
        /// <summary>
        /// False on every instance created with new; only the Null property turns it on.
        /// </summary>
        private bool objectIsNull;

        [OracleArrayMapping()]
        public ComposedGuidSet[] ComposedGuidSetArray;

        public bool IsNull
        {
            get { return this.objectIsNull; }
        }

        public static ComposedGuidSetList Null
        {
            get
            {
                ComposedGuidSetList composedGuidSetList = new ComposedGuidSetList();
                composedGuidSetList.objectIsNull = true;
                return composedGuidSetList;
            }
        }

        #region IOracleCustomType Members

        public void FromCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // Each element's own FromCustomObject decides which of its attributes get written.
            OracleUdt.SetValue(con, pUdt, 0, this.ComposedGuidSetArray);
        }

        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // Overwrites any array already held, and relies on
            // ComposedGuidSetListFactory.CreateArray for the element type.
            this.ComposedGuidSetArray = (ComposedGuidSet[])OracleUdt.GetValue(con, pUdt, 0);
        }

        #endregion
    }
}
