/*
 * Wraps an array of Content so it crosses to Oracle as one collection value at index 0. A private
 * flag, set only through Null, marks the instance that stands for database NULL.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Client;
    using global::Oracle.DataAccess.Types;

    public class ContentList : INullable, IOracleCustomType
    {
        /// <summary>
        /// Stays false on any list made with new.
        /// </summary>
        private bool objectIsNull;

        [OracleArrayMapping()]
        public Content[] ContentArray;

        public bool IsNull
        {
            get { return this.objectIsNull; }
        }

        public static ContentList Null
        {
            get
            {
                ContentList contentList = new ContentList();
                contentList.objectIsNull = true;
                return contentList;
            }
        }

        #region IOracleCustomType Members

        public void FromCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // Writing the array hands each element to its own FromCustomObject, which writes only
            // the non-empty strings plus the flag and byte attributes.
            OracleUdt.SetValue(con, pUdt, 0, this.ContentArray);
        }

        public void ToCustomObject(OracleConnection con, IntPtr pUdt)
        {
            // The cast matches the Content array that ContentListFactory.CreateArray builds.
            this.ContentArray = (Content[])OracleUdt.GetValue(con, pUdt, 0);
        }

        #endregion
    }
}
