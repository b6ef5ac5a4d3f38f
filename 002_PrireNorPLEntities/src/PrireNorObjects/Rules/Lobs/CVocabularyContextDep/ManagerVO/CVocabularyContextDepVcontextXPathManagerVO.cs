/*
 * Turns the stored XPath text of a vocabulary context into a value object and back. Deserialize
 * maps null to null and empty text to an empty value object. Any other text needs a context
 * entity: the parent context's entity when a parent exists, otherwise the application context
 * entity found through the owning vocabulary's application name or Wfclass. If none is found an
 * error is recorded and null is returned. The text is then classified as a simple or complex XPath
 * by CommonXPathUtil and wrapped in the matching vocabulary XPath item, labelled with an
 * Information naming the context and the expression.
 */
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CVocabularyContextDep.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.VocabularyXPathItem;
using PrireNor.PL.Entities.Commons.XPaths.Commons;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CVocabularyContextDep.ManagerVO
{
    public class CVocabularyContextDepVcontextXPathManagerVO : IValueObjectManager<VocabularyContext, CVocabularyContextDepVcontextXPathVO, string>
    {
        #region Interface Implementation
        public CVocabularyContextDepVcontextXPathVO Deserialize(VocabularyContext businessEntity, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            if (valueLob == null)
            {
                return null;
            }
            // Null was handled above, so this only catches the empty string, which yields an
            // object whose IsEmptyValue is true.
            if (string.IsNullOrEmpty(valueLob))
            {
                return new CVocabularyContextDepVcontextXPathVO();
            }

            // A null context stops deserialization; the error, when one is added, comes from
            // GetContextEntity.
            Entity context = GetContextEntity(businessEntity, persistenceManager, errorList);
            if (context == null)
            {
                return null;
            }

            var information = new Information();
            // The label carries both the context id and the raw expression so advises raised while
            // parsing point back to this text.
            information.Name = string.Format(PrirenorObjectsErrorMessages.VocabularyContextDepVContextXPathManager_XPathInformation,
                businessEntity.idBAVContext, valueLob);

            IVocabularyXPathItem xpathItem = null;
            if (CommonXPathUtil.IsSimpleXpath(valueLob))
            {
                var xpathWrapper = new SimpleXpathWrapper(valueLob, persistenceManager, information, context);
                xpathItem = new VocabularySimpleXPathItem(xpathWrapper);
            }
            else
            {
                // The context entity is passed for both entity arguments of the complex wrapper.
                xpathItem = new VocabularyComplexXPathItem(new XPathComplexWrapper(valueLob, persistenceManager, information, context, context));
            }

            return new CVocabularyContextDepVcontextXPathVO(xpathItem);
        }
        public string Serialize(CVocabularyContextDepVcontextXPathVO valueObject)
        {
            // A null value object gives null, and one without an expression gives empty text,
            // matching what Deserialize accepts.
            if (valueObject == null)
            {
                return null;
            }
            if (valueObject.VContextXPath == null)
            {
                return string.Empty;
            }
            return valueObject.VContextXPath.Value;
        }
        #endregion

        private static Entity GetContextEntity(VocabularyContext businessEntity, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            // A parent context wins over the vocabulary; its entity is returned as is, and if it
            // is null no error is added here though Deserialize still returns null.
            if (businessEntity.idParentBAVContext != null)
            {
                return businessEntity.idParentBAVContext.vcontextEntity;
            }
            // The owning vocabulary is dereferenced without a check, so a context with neither
            // parent nor owner vocabulary throws here.
            Vocabulary vocabulary = businessEntity.idBAVocabularyOwner;
            Entity context = null;

            // The application name takes precedence over Wfclass; with neither set, context stays
            // null and the error below is recorded.
            if (vocabulary.idApplication != null)
            {
                context = CommonXPathUtil.GetApplicationContextEntity(vocabulary.idApplication.Name, persistenceManager);
            }
            else if (vocabulary.Wfclass != null)
            {
                context = CommonXPathUtil.GetApplicationContextEntity(vocabulary.Wfclass, persistenceManager);
            }

            if (context == null)
            {
                errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.VocabularyContextDepVContextXPathManager_ContextEntityNotFound,
                                                      businessEntity.idBAVContext, businessEntity.vcontextName)));
            }
            return context;
        }
    }
}
