/*
 * Converts the stored path string of a customized result column into a
 * CCustomizedResultColumnDepcustResultColumnPathVO and back. Deserialize keeps names from a fixed
 * list of reserved column names as plain strings. It roots any other value as a simple xpath at
 * the entity named after the owning workflow class, sub workflow class or application, checked in
 * that order, or keeps it as a plain string when CustResultIsPrirenor is true. Lookup failures add
 * an error to errorList. Serialize returns the Id of the held item.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCustomizedResultColumnDep.VOs;
using PrireNor.PL.Entities.Commons.XPaths.Commons;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCustomizedResultColumnDep.VOs.CustomizedResultColumnDepItem;
using PrireNor.PL.Entities.PrireNorObjects.Entities;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CCustomizedResultColumnDep.ManagerVO
{
    [Serializable]
    public class CCustomizedResultColumnDepcustResultColumnPathManagerVO :
        IValueObjectManager<CustomizedResultColumn, CCustomizedResultColumnDepcustResultColumnPathVO, string>
    {
        /// <summary>
        /// Deserialize a stringform in a 
        /// CCustomizedResultColumnDepcustResultColumnPathManagerVO value object
        /// </summary>
        /// <param name="businessEntity">Owner business entity</param>
        /// <param name="valueLob">String format for the valueObject</param>
        /// <param name="persistenceManager">Current persistence manager</param>
        /// <param name="errorList">Advice list</param>
        /// <returns>A CCustomizedResultColumnDepcustResultColumnPathManagerVO 
        /// value object based in the string format</returns>
        public CCustomizedResultColumnDepcustResultColumnPathVO Deserialize(
            CustomizedResultColumn businessEntity, string valueLob,
            IPersistenceManager persistenceManager,
            AdviseDictionary errorList)
        {
            // A new list is built on each call. The match is exact and case-sensitive: "Case
            // Number" stays a plain string, while "case number" falls through to the owner checks.
            List<string> configuredReservedWords = new List<string>(new string[] { "Task State","Case Number", "Category","Process","Activity","Expiration Date","Graphic Query","Creation Date","Solution Date","Radication Number", "Current User - Username", "Current User - Full Name", "Current User - Location" });

            //  Information
            Information info = new Information();

            // The info object names the column id and the raw value. It is passed to the Error
            // constructor when a lookup fails and to the xpath wrapper when one is built.
            info.Name = string.Format(PrirenorObjectsErrorMessages.CustomizedResultColumnDepcustResultColumnPath_XPathInformation,
                    businessEntity.idCustomizedResultColumn, valueLob);
            ICustomizedResultColumnDepItem valueItem;
            // Comparison

            if (configuredReservedWords.Contains(valueLob))
            {
                valueItem = new CustomizedResultColumnDepString(valueLob);

                return new CCustomizedResultColumnDepcustResultColumnPathVO(valueItem);
            }
            else if (businessEntity.idCustomizedResult.WorkflowClassOwner != null)
            {
                // The workflow class reaches its application through its category, and that
                // application's name is used as the entity name to look up.
                string appName = businessEntity.idCustomizedResult.WorkflowClassOwner.Category.Application.Name;
                string query = string.Format("entName = '{0}'", appName);
                // The query selects Entity rows whose entName equals the application name; only
                // the first match is used below.
                List<Entity> entityOwners = persistenceManager.Query<Entity>(query);

                // No entity with that name means no context, so an error naming the column id is
                // added and null is returned instead of a value object.
                if (entityOwners.Count == 0)
                {
                    IAdvise error =
                    new Error((IAdvise)info);
                    error.Name =
                        string.Format(PrirenorObjectsErrorMessages.CustomizedResultColumnDepcustResultColumnPathFailEntityContext,
                        businessEntity.idCustomizedResultColumn);
                    errorList.Add(error);
                    return null;
                }
                else
                {
                    // The simple xpath wrapper is rooted at the first matching entity and receives
                    // the info object.
                    SimpleXpathWrapper xPathComplex = new SimpleXpathWrapper(valueLob, persistenceManager, info, entityOwners[0]);

                    valueItem = new CustomizedResultColumnDepSimpleXpath(xPathComplex);

                    return new CCustomizedResultColumnDepcustResultColumnPathVO(valueItem);
                }
            }
            else if (businessEntity.idCustomizedResult.SubWorkflowClassOwner != null)
            {
                // This branch is checked only when WorkflowClassOwner is null; its lookup and
                // failure handling repeat the branch above, using the sub workflow class's
                // application.
                string appName = businessEntity.idCustomizedResult.SubWorkflowClassOwner.Category.Application.Name;
                string query = string.Format("entName = '{0}'", appName);
                List<Entity> entityOwners = persistenceManager.Query<Entity>(query);

                if (entityOwners.Count == 0)
                {
                    IAdvise error =
                    new Error((IAdvise)info);
                    error.Name =
                        string.Format(PrirenorObjectsErrorMessages.CustomizedResultColumnDepcustResultColumnPathFailEntityContext,
                        businessEntity.idCustomizedResultColumn);
                    errorList.Add(error);
                    return null;
                }
                else
                {
                    SimpleXpathWrapper xPathComplex = new SimpleXpathWrapper(valueLob, persistenceManager, info, entityOwners[0]);

                    valueItem = new CustomizedResultColumnDepSimpleXpath(xPathComplex);

                    return new CCustomizedResultColumnDepcustResultColumnPathVO(valueItem);
                }
            }
            else if (businessEntity.idCustomizedResult.ApplicationOwner != null)
            {

                // This branch is reached only when neither workflow owner is set; the application
                // owner's own name is the entity name.
                string appName = businessEntity.idCustomizedResult.ApplicationOwner.Name;
                string query = string.Format("entName = '{0}'", appName);
                List<Entity> entityOwners = persistenceManager.Query<Entity>(query);

                if (entityOwners.Count == 0)
                {
                    IAdvise error =
                    new Error((IAdvise)info);
                    error.Name =
                        string.Format(PrirenorObjectsErrorMessages.CustomizedResultColumnDepcustResultColumnPathFailEntityContext,
                        businessEntity.idCustomizedResultColumn);
                    errorList.Add(error);
                    return null;
                }
                else
                {
                    SimpleXpathWrapper xPathComplex = new SimpleXpathWrapper(valueLob, persistenceManager, info, entityOwners[0]);

                    valueItem = new CustomizedResultColumnDepSimpleXpath(xPathComplex);

                    return new CCustomizedResultColumnDepcustResultColumnPathVO(valueItem);
                }

            }
            else if (!NullOrFalse(businessEntity.idCustomizedResult.CustResultIsPrirenor))
            {
                valueItem = new CustomizedResultColumnDepString(valueLob);
                return new CCustomizedResultColumnDepcustResultColumnPathVO(valueItem);
            }
            else
            {
                // With no owner and the flag null or false, an error is recorded. A value object
                // with a null item is still returned, unlike the null result of a failed lookup.
                errorList.Add(
                    new Error(string.Format(
                        PrirenorObjectsErrorMessages.CustomizedResultColumnDepCustResultColumnPath_NotAValidBusinessEntityError,
                        businessEntity.idCustomizedResultColumn)));
            }
            return new CCustomizedResultColumnDepcustResultColumnPathVO(null);
        }

        /// <summary>
        /// Converts a CCustomizedResultColumnDepcustResultColumnPathManagerVO into its string representation
        /// </summary>
        /// <param name="valueObject">Value object Instance</param>
        /// <returns>Its string representation</returns>
        public string Serialize(CCustomizedResultColumnDepcustResultColumnPathVO valueObject)
        {
            // Id comes from whichever item Deserialize stored: the plain string, or the wrapper's
            // Format for a simple xpath item.
            return valueObject.Xpath.Id;
        }

        /// <summary>
        /// Worked cases: null gives true, false gives true, true gives false; inside the branch the
        /// HasValue test is always true.
        /// </summary>
        private static bool NullOrFalse(bool? isPrirenor)
        {
            if (isPrirenor.HasValue)
            {
                bool? tmpisbizagy = isPrirenor;
                bool isBool = (bool)tmpisbizagy;
                return !isBool && isPrirenor.HasValue;
            }

            return true;
        }
    }
}
