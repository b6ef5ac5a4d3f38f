/*
 * Converts the filter text stored for a Render into a RenderFilterVo that wraps an
 * XPathFilterWrapper, and converts it back to text. Deserialize first finds a context entity
 * through GetContextEntity. It then builds the wrapper with the form class's scope owner when a
 * scope definition exists, or without an owner when none does. A scope definition that has neither
 * a workflow nor a task owner adds an error to errorList and yields null. Serialize returns the
 * wrapper's Format, and null input on either side yields null.
 */
using PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.Commons.XPaths.Commons;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Scopes;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.ManagerVOs
{
    /// <summary>
    /// Manager for serialize/deserialize the xPath indicated
    /// </summary>
    public class RenderFilterManagerVo : IValueObjectManager<Render, RenderFilterVo, string>
    {
        #region Interface implementation

        /// <summary>
        /// Create a valueObject from the value from database
        /// </summary>
        /// <param name="businessEntity">Form owner</param>
        /// <param name="valueLob">Lob value from database</param>
        /// <param name="persistenceManager">persistence manager</param>
        /// <param name="errorList">error list</param>
        /// <returns>ValueObject</returns>
        public RenderFilterVo Deserialize(Render businessEntity, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            //Return null if the content is null
            if (valueLob == null)
            {
                return null;
            }

            //Validation advice
            Information information = new Information();
            // The advice name is built from the render Id and the raw stored text, and the same
            // Information object is handed to whichever wrapper constructor runs below.
            information.Name = string.Format(PrirenorObjectsErrorMessages.RenderFilterManager_XPathInformation, businessEntity.Id, valueLob);

            //Is a xpath complex
            if (businessEntity.Form.FormClass.ScopeDefinition != null)
            {
                //Get entities and scope definition
                Entities.Entity entityContext = GetContextEntity(businessEntity);
                ScopeDefinition scopeDefinition = businessEntity.Form.FormClass.ScopeDefinition;
                Entities.Entity entity = businessEntity.Form.FormClass.Entity;

                // The workflow owner is tested before the task owner, so when both are set the
                // workflow owner is the one passed to the wrapper.
                if (scopeDefinition.WorkflowOwner != null)
                {
                    //Create extended xpath
                    XPathFilterWrapper xPathComplex = new XPathFilterWrapper(valueLob, persistenceManager, information,entityContext, scopeDefinition.WorkflowOwner, entity);
                    return new RenderFilterVo(xPathComplex);
                }
                else if (scopeDefinition.TaskOwner != null)
                {
                    //Create extended xpath
                    XPathFilterWrapper xPathComplex = new XPathFilterWrapper(valueLob, persistenceManager, information, entityContext, scopeDefinition.TaskOwner, entity);
                    return new RenderFilterVo(xPathComplex);
                }
                else
                {
                    // Neither owner is set, so no wrapper is built; the error records both the
                    // render Id and the scope definition Id, and the caller gets null instead of
                    // an exception.
                    errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.RenderFilterManager_ErrorInvalidScopeItemDefinition, businessEntity.Id, scopeDefinition.Id)));
                    return null;
                }
            }
            else
            {
                // Without a scope definition the wrapper is built from the context and form class
                // entities only, with no owner argument.
                Entities.Entity entityContext = GetContextEntity(businessEntity);
                Entities.Entity entity = businessEntity.Form.FormClass.Entity;

                //Create simple xpath
                XPathFilterWrapper xPathComplex = new XPathFilterWrapper(valueLob, persistenceManager, information,entityContext, entity);
                return new RenderFilterVo(xPathComplex);
            }
        }

        /// <summary>
        /// Picks the first available source in a fixed order: the current context of the render's
        /// XPath value object, then Fact.RightEntity, then Attrib.RelatedEntity, then
        /// ScopeItemDefinition.Entity, otherwise null. For example, with no XPath value object, no
        /// Fact and an Attrib set, the result is Attrib.RelatedEntity. XPath itself is dereferenced
        /// without a null check.
        /// </summary>
        private static Entities.Entity GetContextEntity(Render businessEntity)
        {
            //Gets the current context
            Entities.Entity contextEntity = null;
            if (businessEntity.XPath.ValueObject != null)
            {
                contextEntity = businessEntity.XPath.ValueObject.GetCurrentContext();
            }
            // A missing XPath value object and a null context from it both fall through to the
            // remaining sources.
            if (contextEntity != null)
            {
                return contextEntity;
            }
            if (businessEntity.Fact != null)
            {
                return businessEntity.Fact.RightEntity;
            }
            if (businessEntity.Attrib != null)
            {
                return businessEntity.Attrib.RelatedEntity;
            }
            if (businessEntity.ScopeItemDefinition != null)
            {
                return businessEntity.ScopeItemDefinition.Entity;
            }
            return null;
        }

        /// <summary>
        /// Create a lob value from the value object
        /// </summary>
        /// <param name="valueObject">value object</param>
        /// <returns>Lob value for database</returns>
        public string Serialize(RenderFilterVo valueObject)
        {
            //Return null if the content is null
            if (valueObject == null)
            {
                return null;
            }

            //Serialize the content of xpath
            if (valueObject.FilterWrapper.IsParsedSuccesfully)
            {
                // Only after a successful parse is the ValueObject setter called with its current
                // value, before Format is read.
                valueObject.FilterWrapper.ValueObject = valueObject.FilterWrapper.ValueObject;
            }
            // Format is returned whether or not parsing succeeded; only the setter call above
            // depends on it.
            return valueObject.FilterWrapper.Format;
        }

        #endregion
    }
}
