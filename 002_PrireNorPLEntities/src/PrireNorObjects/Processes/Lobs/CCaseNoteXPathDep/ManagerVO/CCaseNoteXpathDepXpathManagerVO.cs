/*
 * Turns the stored string of a case note's xpath dependency into a CCaseNoteXPathDepXpathVO and
 * back. Deserialize first resolves the application context entity, from the workflow class when
 * the case note has one and otherwise from its application name. It then builds a simple or
 * complex xpath wrapper rooted at that entity and wraps it in a dependency item. Serialize reads
 * the XPath text back from that item.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteXPathDep.VOs;
using PrireNor.PL.Entities.Commons.XPaths.Commons;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteXPathDep.VOs.CCaseNoteXpathDepItem;
using PrireNor.PL.Entities.PrireNorObjects.Entities;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteXPathDep.ManagerVO
{
    [Serializable]
    public class CCaseNoteXPathDepXpathManagerVO : 
        IValueObjectManager<CaseNote, CCaseNoteXPathDepXpathVO, string>
    {
        /// <summary>
        /// Deserialize a stringform in a CCaseNoteXPathDepXpathManagerVO value object
        /// </summary>
        /// <param name="businessEntity">Owner business entity</param>
        /// <param name="valueLob">String format for the valueObject</param>
        /// <param name="persistenceManager">Current persistence manager</param>
        /// <param name="errorList">Advice list</param>
        /// <returns>A CCaseNoteXPathDepXpathManagerVO value object based in the string format</returns>
        public CCaseNoteXPathDepXpathVO Deserialize(
            CaseNote businessEntity,
            string valueLob,
            IPersistenceManager persistenceManager,
            AdviseDictionary errorList)
        {
            // A null string means no value, so null is returned and nothing is added to errorList;
            // an empty string is not special-cased here and goes on to the context lookup.
            if (valueLob == null)
            {
                return null;
            }
            
            ICCaseNoteXpathDepItem xpath; 

            //Information
            Information information = new Information();

            // The information object carries the case note id and the raw string, and is handed to
            // whichever wrapper is built below.
            information.Name = string.Format(PrirenorObjectsErrorMessages.CaseNoteXPathDepManager_XPathInformation, businessEntity.Id, valueLob);

            
            Entity applicationEntity = null;
            // A workflow class takes precedence; the application name is used only when WfClass is
            // null.
            if (businessEntity.WfClass == null)
            {
                applicationEntity = CommonXPathUtil.GetApplicationContextEntity(businessEntity.Application.Name, persistenceManager);
            }
            else
            {
                applicationEntity = CommonXPathUtil.GetApplicationContextEntity(businessEntity.WfClass, persistenceManager);   
            }

            // Without a context entity no wrapper can be rooted, so the failure is recorded in
            // errorList and null is returned, the same result as for a null string.
            if(applicationEntity == null)
            {
                errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.CaseNoteXPathDepManager_InvalidApplicationEntity, businessEntity.Id)));
                return null;
            }
            // The complex wrapper below receives the application entity for both of its entity
            // arguments.
            if (CommonXPathUtil.IsSimpleXpath(valueLob))
            {
                SimpleXpathWrapper simpleXpathWrapper = new SimpleXpathWrapper(valueLob, persistenceManager, information, applicationEntity);
                xpath = new CCaseNoteSimpleXpathDep(simpleXpathWrapper);
            }
            else
            {
                XPathComplexWrapper complexXpathWrapper = new XPathComplexWrapper(
                    valueLob, 
                    persistenceManager,
                    information,
                    applicationEntity,
                    applicationEntity);

                xpath = new CCaseNoteComplexXpathDep(complexXpathWrapper);
            }

            return new CCaseNoteXPathDepXpathVO(xpath);
        }


        /// <summary>
        /// Converts a CCaseNoteXPathDepXpathManagerVO into its string representation
        /// </summary>
        /// <param name="valueObject">Value object Instance</param>
        /// <returns>Its string representation</returns>
        public string Serialize(CCaseNoteXPathDepXpathVO valueObject)
        {
            // The item's XPath getter may assign the parsed value back to itself before reading
            // Format; a null value object gives null.
            if (valueObject != null)
            {
                return valueObject.CaseNoteDepItem.XPath;
            }
            
            return null;
        }
    }
}
