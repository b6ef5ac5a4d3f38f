using System;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteFilterDep.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Commons.XPaths.Commons;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCaseNoteFilterDep.ManagerVO
{
    /// <summary>
    /// Turns the stored filter text of a case note into a filter value object and back, keeping
    /// null and empty text distinct from each other.
    /// </summary>
    [Serializable]
    public class CCaseNoteFilterDepManagerVO : 
        IValueObjectManager<CaseNote, CCaseNoteFilterDepVO, string>
    {
        /// <summary>
        /// Deserialize a stringform in a CCaseNoteFilterDepManagerVO value object
        /// </summary>
        /// <param name="businessEntity">Owner business entity</param>
        /// <param name="valueLob">String format for the valueObject</param>
        /// <param name="persistenceManager">Current persistence manager</param>
        /// <param name="errorList">Advice list</param>
        /// <returns>A CCaseNoteFilterDepManagerVO value object based in the string format</returns>
        public CCaseNoteFilterDepVO Deserialize(
            CaseNote businessEntity,
            string valueLob,
            IPersistenceManager persistenceManager,
            AdviseDictionary errorList)
        {
            // A null text means no value at all, so null is returned and no context is resolved.
            if (valueLob == null)
            {
                return null;
            }

            // Empty text becomes an empty value object rather than null, so Serialize gives back
            // an empty string and the round trip keeps the difference.
            if (String.IsNullOrEmpty(valueLob))
            {
                return new CCaseNoteFilterDepVO();
            }

            //Information
            Information information = new Information();
            // Names the expression with the case note id and the raw text, so any parse advice can
            // be traced to its source.
            information.Name = string.Format(PrirenorObjectsErrorMessages.CaseNoteFilterDepManager_XPathInformation, businessEntity.Id, valueLob);

            //Get xpath context
            Entity currentContext = businessEntity.XPath.ValueObject.GetCurrentContext();
            // A missing context is recorded as an error but does not stop the method; the wrapper
            // is still built with a null context.
            if (currentContext == null)
            {
                errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.CaseNoteFilterDepManager_ContextEntityNotFound, businessEntity.XPath.Format)));
            }

            // The same entity is passed for both context arguments, so the filter starts from and
            // stays within the current context.
            XPathFilterWrapper filterWrapper = new XPathFilterWrapper(
                valueLob,
                persistenceManager,
                information,
                currentContext,
                currentContext);

            return new CCaseNoteFilterDepVO(filterWrapper);
        }

        /// <summary>
        /// Converts a CCaseNoteFilterDepManagerVO into its string representation
        /// </summary>
        /// <param name="valueObject">Value object Instance</param>
        /// <returns>Its string representation</returns>
        public string Serialize(CCaseNoteFilterDepVO valueObject)
        {
            // Null maps back to null, matching Deserialize for a null text.
            if (valueObject == null)
            {
                return null;
            }

            // An empty value maps to an empty string, matching Deserialize for empty text.
            if (valueObject.IsEmptyValue)
            {
                return string.Empty;
            }

            //force realod object
            if (valueObject.Filter.IsParsedSuccesfully)
            {
                // Reassigning the parsed value object to itself makes the wrapper rebuild its text
                // from the parsed tree, so the stored text follows the current tree.
                valueObject.Filter.ValueObject = valueObject.Filter.ValueObject;
            }

            return valueObject.Filter.Format;
        }
    }
}
