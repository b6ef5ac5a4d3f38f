/*
 * Turns a stored XPath string into a RenderXPathVo for a Render, and turns the value object back
 * into a string. Deserialize names the XPath with an Information built from the render's Id and
 * the string. It then builds an XPathComplexWrapper whose scope depends on the render's form
 * class: the workflow owner, else the task owner, and no owner when there is no scope definition.
 * Serialize hands back the wrapper's Value.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Scopes;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using NullErrorMessages = PrireNor.PL.Entities.Validations.Advise.Error;


namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.ManagerVOs
{
    public class RenderXPathManagerVo : IValueObjectManager<Render, RenderXPathVo, string>
    {

        /// <summary>
        /// Returns null both for a null string and for a scope definition with neither owner, but
        /// only the second case adds an entry to errorList, so callers must check errorList to tell
        /// the two apart. businessEntity.Form.FormClass is dereferenced whenever valueLob is not
        /// null.
        /// </summary>
        public RenderXPathVo Deserialize(Render businessEntity, String valueLob, PersistenceEngine.IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            // Verify values
            if (valueLob == null)
            {
                return null;
            }
            Information xpathInformation = new Information();
            xpathInformation.Name = String.Format(PrirenorObjectsErrorMessages.RenderXPathManager_XPathInformation, businessEntity.Id, valueLob);

            //Check if form class uses scopedefinition
            if (businessEntity.Form.FormClass.ScopeDefinition != null)
            {
                Entity formClassEntity = businessEntity.Form.FormClass.Entity;
                ScopeDefinition scopedefinition = businessEntity.Form.FormClass.ScopeDefinition;
                Entity targetEntity = formClassEntity;

                // WorkflowOwner is tested first, so a scope definition that sets both a workflow
                // owner and a task owner is bound to the workflow owner.
                if (scopedefinition.WorkflowOwner != null)
                {
                    //Instantiate the render XPath for a workflow scope item
                    XPathComplexWrapper xpathItem = new XPathComplexWrapper(valueLob, persistenceManager, xpathInformation, formClassEntity, scopedefinition.WorkflowOwner, targetEntity);
                    return new RenderXPathVo(xpathItem);
                }
                else if (scopedefinition.TaskOwner != null)
                {
                    //Instantiate the render XPath for a task scope item
                    XPathComplexWrapper xpathItem = new XPathComplexWrapper(valueLob, persistenceManager, xpathInformation, formClassEntity, scopedefinition.TaskOwner, targetEntity);
                    return new RenderXPathVo(xpathItem);
                }
                else
                {
                    //Invalid scope item RenderXPath has an invalid scope item definition
                    errorList.Add(new NullErrorMessages(String.Format(PrirenorObjectsErrorMessages.RenderXPathManager_ErrorInvalidScopeItemDefinition, businessEntity.Id, scopedefinition.Id)));
                    // The message carries both the render's Id and the scope definition's Id, so
                    // the faulty definition can be found.
                    return null;
                }

            }
            else
            {
                // With no scope definition, the form class entity serves as both the input entity
                // and the output entity of the wrapper.
                Entity inputEntity = businessEntity.Form.FormClass.Entity;
                Entity outputEntity = inputEntity;
                PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs.XPathComplexWrapper xpathItem = new XPathComplexWrapper(valueLob, persistenceManager, xpathInformation, inputEntity, outputEntity);
                return new RenderXPathVo(xpathItem);
            }
        }

        public String Serialize(RenderXPathVo valueObject)
        {
            if (valueObject == null)
            {
                // A null value object serializes to null, which matches Deserialize turning a null
                // string into null.
                return null;
            }
            return valueObject.RenderXPathItem.Value;
        }
    }
}
