/*
 * Reads a single-row XML fragment of extended properties into a Hashtable that maps each column
 * name to its value.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Xml;
using PrireNor.Util;

namespace PrireNor.Render.Old.Util
{
    public class RenderUtil
    {
        public Hashtable ReadExtendedProp(object oXML)
        {
            Hashtable ht = new Hashtable();

            // Null or empty input yields an empty table.
            if (CHelper.IsNull(oXML) || oXML.ToString().Length == 0)
                return ht;

            DataSet ds = null;

            try
            {
                XmlTextReader xtr = new XmlTextReader(new StringReader(oXML.ToString()));
                // External resources are not resolved while the XML is read.
                xtr.XmlResolver = null;
                ds = new DataSet();
                ds.ReadXml(xtr);
            }
            catch
            {
                throw (new System.ApplicationException("Error parsing Extended Properties \"" + oXML.ToString() + "\""));
            }

            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                return ht;

            // Only the first table and its first row are used; any further rows are ignored.
            foreach (DataColumn dc in ds.Tables[0].Columns)
            {
                ht.Add(dc.ColumnName, ds.Tables[0].Rows[0][dc]);
            }

            return ht;
        }
    }
}
