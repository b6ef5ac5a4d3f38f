/*
 * Turns the stored XPath text of a vocabulary definition into a value object and back. Null text
 * gives null and empty text gives an empty value object. Other text needs a context entity, taken
 * first from the owning vocabulary's application or Wfclass and otherwise from the definition's
 * vocabulary context. If none is found, one error naming the definition is recorded and null is
 * returned. The text is classified as simple or complex by CommonXPathUtil, wrapped in the
 * matching vocabulary XPath item with an Information label, and Serialize returns the item's Value
 * or empty text.
 */
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CVocabularyDep.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.VocabularyXPathItem;
using PrireNor.PL.Entities.Commons.XPaths.Commons;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CVocabularyDep.ManagerVO
{
    public class CVocabularyDepXPathExpressionManagerVO : IValueObjectManager<Definition, CVocabularyDepXPathExpressionVO, string>
    {
        #region Interface Implementation
        public CVocabularyDepXPathExpressionVO Deserialize(Definition businessEntity, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            if (valueLob == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(valueLob))
            {
                return new CVocabularyDepXPathExpressionVO();
            }

            Entity context = null;
            // An owner vocabulary takes priority; if its lookup finds nothing, the vocabulary
            // context is not tried.
            if (businessEntity.idBAVocabularyOwner != null)
            {
                context = GetApplicationContextEntity(businessEntity.idBAVocabularyOwner, persistenceManager, errorList);
            }
            else if (businessEntity.idBAVContext != null)
            {
                context = businessEntity.idBAVContext.vcontextEntity;
            }

            // Covers every way of reaching no context, so exactly one error is added per failed
            // definition.
            if (context == null)
            {
                errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.VocabularyContextDepXPathExpressionManager_ContextEntityNotFound,
                                                      businessEntity.idBADefinition, businessEntity.definitionName)));
                return null;
            }

            var information = new Information();
            // The label carries the definition id and the raw expression for advises raised while
            // parsing.
            information.Name = string.Format(PrirenorObjectsErrorMessages.VocabularyDepXPathExpressionManager_XPathInformation,
                businessEntity.idBADefinition, valueLob);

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

            return new CVocabularyDepXPathExpressionVO(xpathItem);
        }
        public string Serialize(CVocabularyDepXPathExpressionVO valueObject)
        {
            if (valueObject == null)
            {
                return null;
            }
            // Empty means no XPath item, giving empty text, which Deserialize maps back to an
            // empty object.
            if (valueObject.IsEmptyValue)
            {
                return string.Empty;
            }
            return valueObject.XPathItemExpression.Value;
        }
        #endregion

        /// <summary>
        /// Application name is checked before Wfclass; returning null adds no error here, since
        /// Deserialize records it.
        /// </summary>
        private static Entity GetApplicationContextEntity(Vocabulary vocabulary, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            if (vocabulary.idApplication != null)
            {
                return CommonXPathUtil.GetApplicationContextEntity(vocabulary.idApplication.Name, persistenceManager);
            }
            if (vocabulary.Wfclass != null)
            {
                return CommonXPathUtil.GetApplicationContextEntity(vocabulary.Wfclass, persistenceManager);
            }
            return null;
        }
    }
}
