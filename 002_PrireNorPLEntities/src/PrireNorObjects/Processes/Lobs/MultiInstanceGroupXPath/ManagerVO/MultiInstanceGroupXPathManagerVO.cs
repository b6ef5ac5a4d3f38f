using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceGroupXPath.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceProperty.MultiInstanceTargetXPath.VOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathItems;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.ManagerVOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceGroupXPath.ManagerVO
{
    /// <summary>
    /// MultiInstanceGroup for ValueObject manager
    /// </summary>
    public class MultiInstanceGroupXPathManagerVO :
        IValueObjectManager<MultiInstanceGroup, MultiInstanceGroupXPathVO, string>
    {
        #region Implemented IValueObjectManager<MultiInstanceGroup,MultiInstanceGroupXPathVO,string> Members

        /// <summary>
        /// Deserializes a valueLob (xml) to create a MultiInstanceGroupXPathVO
        /// </summary>
        /// <param name="businessEntity">The multi-instance group</param>
        /// <param name="valueLob">The value lob.</param>
        /// <param name="persistenceManager">The persistence manager.</param>
        /// <param name="errorList">List of errors</param>
        /// <returns>
        /// The deserialized vo
        /// </returns>
        public MultiInstanceGroupXPathVO Deserialize(
            MultiInstanceGroup businessEntity, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            //// Getting the MultiInstanceTargetXPathVO, to get the Rightentity from the fact
            MultiInstanceTargetXPathVO multiInstanceTargetVO =
                businessEntity.MultiInstanceProperty.TargetXPath.ValueObject;

            //// Getting the last Fact
            Fact lastFact = ((FactItem)multiInstanceTargetVO.TargetXPath.Items[multiInstanceTargetVO.TargetXPath.Items.Count - 1]).Fact;

            //// Getting the RightEntity (where should be the attribute)
            Entity applicationEntity = lastFact.RightEntity;

            //// Creating the XPath
            Information xpathInformation = new Information();
            // Unlike the task manager, this method has no special branch for a null or empty lob.
            xpathInformation.Name = string.Format(PrirenorObjectsErrorMessages.MultiInstanceGroupXPathManager_XPathInformation, businessEntity.Id, valueLob);

            //// Creating the unbound Attibution
            SimpleXpathWrapper simpleXpath = new SimpleXpathWrapper(valueLob, persistenceManager, xpathInformation, applicationEntity);
            MultiInstanceGroupXPathVO multiInstanceGroupVO = new MultiInstanceGroupXPathVO(simpleXpath.ValueObject);

            return multiInstanceGroupVO;
        }

        /// <summary>
        /// Seralices the specified value object.
        /// </summary>
        /// <param name="valueObject">MultiInstanceGroupXPathVO to be serialized</param>
        /// <returns>A serialized string</returns>
        public string Serialize(MultiInstanceGroupXPathVO valueObject)
        {
            // Writes the XPath in the simple XPath format, so the group XPath is always treated as
            // a simple path.
            SimpleXpathManagerVO simpleXpathManager = new SimpleXpathManagerVO();

            // Converts the simple XPath
            string xmlXpath = simpleXpathManager.ToString(valueObject.XPath);

            return xmlXpath;
        }

        #endregion
    }
}
