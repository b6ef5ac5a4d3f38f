/*
 * Converts decision-table LOBs between UTF-8 byte arrays and CDesicionTableDepVO objects.
 * Deserialize decodes the bytes and passes the text to LoadDecisionTable. LoadDecisionTable parses
 * it as XML and hands the column and cell nodes to a Model that records problems in the caller's
 * errorList. When that list holds entries afterwards, every entry gets the same Information naming
 * the decision table, and null is returned instead of the object. Serialize reverses the trip
 * through ParserDecisionTable.buildXmlCode and UTF-8 encoding.
 */
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.VOs;
using PrireNor.PL.Entities.Interfaces;
using System;
using System.Text;
using System.IO;
using System.Xml;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Validations.Advise;


namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.ManagerVO
{
    public class CDesicionTableDepManagerVO :
       IValueObjectManager<DecisionTable, CDesicionTableDepVO, byte[]>
    {
        #region Interface Implementation
        public CDesicionTableDepVO Deserialize(DecisionTable businessEntity, byte[] valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            String str = String.Empty;
            var utf8Encoding = new UTF8Encoding();
            if (valueLob == null)
            {
                return null;
            }

            str = utf8Encoding.GetString(valueLob);
            var information = new Information();
            // The label is built before loading but only attached when errors are found.
            information.Name = String.Format(PrirenorObjectsErrorMessages.DecisionTableDep_Information, businessEntity.idBADecisionTable);
            CDesicionTableDepVO result = this.LoadDecisionTable(str, persistenceManager, errorList);

            // Any entry in errorList counts, including ones the caller added before this call, so
            // a non-empty list on entry also makes the result null.
            if (errorList.Count > 0)
            {
                this.SetInformation(errorList, information);
            }

            return errorList.Count > 0 ? null : result;
        }
        public byte[] Serialize(CDesicionTableDepVO valueObject)
        {
            if (valueObject == null)
            {
                return null;
            }
            String code = ParserDecisionTable.buildXmlCode(valueObject);
            var utf8Encoding = new UTF8Encoding();
            return utf8Encoding.GetBytes(code);
        }

        #endregion

        public CDesicionTableDepVO LoadDecisionTable(String decisionTableCode, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            int width = 0;
            int height = 0;
            var strReader = new System.IO.StringReader(decisionTableCode);
            var xmlDoc = new XmlDocument();
            // With no resolver the parser does not fetch external DTDs or entities named in the
            // stored XML.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(strReader);
            // The table element must be the document's first node; a leading XML declaration or
            // comment would be taken here instead.
            var dtNode = xmlDoc.ChildNodes[0];

            // A missing width or height stays 0; a non-numeric value makes Convert.ToInt32 throw,
            // for example width="3" gives 3 but width="x" fails.
            if (dtNode.Attributes["width"] != null)
            {
                width = Convert.ToInt32(dtNode.Attributes["width"].Value);
            }
            if (dtNode.Attributes["height"] != null)
            {
                height = Convert.ToInt32(dtNode.Attributes["height"].Value);
            }

            // Order matters: the first child must hold the columns and the second the cells,
            // because cells are loaded against the already loaded column list, starting at index
            // 0.
            var columnNode = dtNode.ChildNodes[0];
            var cellNode = dtNode.ChildNodes[1];
            var model = new Model(persistenceManager, errorList);
            var columns = model.LoadColumns(columnNode);
            var cell = model.LoadCells(cellNode, columns, 0);
            var dtVO = new CDesicionTableDepVO(width, height, columns, cell);
            return dtVO;
        }

        #region Information

        private void SetInformation(AdviseDictionary errorList, Information information)
        {
            // Overwrites InnerAdvise on every advise in the list, including ones that were present
            // before this deserialization.
            foreach (IAdvise advise in errorList.Values)
            {
                advise.InnerAdvise = information;
            }
        }

        #endregion
    }
}
