/*
 * Base for policy items that are evaluated against a vocabulary. eval runs only while the item is
 * enabled and inside its date window. It then either calls the subclass's internalEval once, or
 * expands the item's vocabulary contexts into a parent-first list and recursively binds each
 * entity of each context before calling internalEval. getVocabularyContexts climbs parent chains
 * through getParentContext and writes the ParentContext links that sortVocabularyContexts uses for
 * ordering.
 */
namespace PrireNor.Rules.BusinessPolicies
{
    using Prirenor.BusinessEntities.Rules.Policies;
    using Prirenor.DataServices.Rules.Policies;
    using PrireNor.EntityManager.Entities;
    using PrireNor.Globalization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public abstract class CPolicyItem : IComparable
    {
        protected PolicyItemVO policyItem;
        protected PolicyVersionVO policyVersion;
        /// <summary>
        /// Contexts whose XPath appears here are treated as already bound in the vocabulary, so
        /// evaluation does not enumerate them again.
        /// </summary>
        private ArrayList alCurrentContexts = new ArrayList();

        protected abstract void internalEval(CVocabulary vocabulary, PolicyLogger logger);

        protected abstract Dictionary<string, VocabularyData> internalGetUsedVocabulary();

        public PolicyItemVO VO
        {
            get { return policyItem; }
        }

        public PolicyVersionVO PolicyVersion
        {
            get { return policyVersion; }
        }

        public ArrayList CurrentContexts
        {
            get { return alCurrentContexts; }
            set { alCurrentContexts = value; }
        }

        public CPolicyItem(PolicyVersionVO policyVersion)
        {
            this.policyVersion = policyVersion;
        }

        /// <summary>
        /// Leaves policyVersion null.
        /// </summary>
        public CPolicyItem()
            : this(null)
        {
        }

        public void eval(CVocabulary vocabulary, PolicyLogger logger)
        {
            if (isEnabled())
            {
                logger.addEvent(string.Format("[Evaluating policy item {0}]", policyItem.DisplayName));
                // With no contexts, internalEval runs once on the vocabulary as it is.
                if (policyItem.VocabularyContexts.Count == 0)
                {
                    internalEval(vocabulary, logger);
                }
                else
                {
                    ArrayList alContexts = getVocabularyContexts();
                    evalVocabularyContexts(alContexts, 0, vocabulary, logger);
                }
            }
            else
            {
                logger.addEvent(string.Format("[Evaluating policy item {0} wasn't evaluated because it isn´t enabled]", policyItem.DisplayName));
            }
        }

        /// <summary>
        /// Obetains the a vocabulary context and fills the vocabulary with all the data entities and the entity childs if they are required
        /// </summary>
        public void evalVocabularyContexts(ArrayList alVocabularyContexts, int currentVContext, CVocabulary vocabulary, PolicyLogger logger)
        {
            // Every context has been bound, so one evaluation runs per combination; context A with
            // 2 entities and child context B with 3 entities per A entity gives 6 calls to
            // internalEval.
            if (currentVContext >= alVocabularyContexts.Count)
            {
                internalEval(vocabulary, logger);
            }
            else
            {
                VocabularyContext vocabularyContext = (VocabularyContext)alVocabularyContexts[currentVContext];

                // A context that is already current is not re-enumerated; recursion moves straight
                // on to the next context.
                if (!isInCurrentContext(vocabularyContext.XPath))
                {
                    ArrayList alEntities = vocabulary.evalContext(vocabularyContext);

                    for (int i = 0; i < alEntities.Count; i++)
                    {
                        BaseEntity entity = (BaseEntity)alEntities[i];
                        vocabulary.setContext(vocabularyContext, entity);
                        evalVocabularyContexts(alVocabularyContexts, (currentVContext + 1), vocabulary, logger);
                    }

                    // When a context yields no entities, evaluation still continues once without
                    // calling setContext for that context.
                    if (alEntities.Count == 0)
                    {
                        evalVocabularyContexts(alVocabularyContexts, (currentVContext + 1), vocabulary, logger);
                    }
                }
                else
                {
                    evalVocabularyContexts(alVocabularyContexts, (currentVContext + 1), vocabulary, logger);
                   
                }
            }
        }
        
        protected ArrayList getVocabularyContexts()
        {
            
            // Keyed by XPath, so the first context seen for a given XPath is kept and later ones
            // with the same XPath are not added.
            Hashtable htVocabularyContexts = new Hashtable();

            if (policyItem.VocabularyContexts.Count == 0)
            {
                return new ArrayList();
            }
            else
            {
                //add vocabulary child contexts
                foreach (VocabularyContext vocabularyContext in policyItem.VocabularyContexts)
                {
                    VocabularyContext childVocabularyContext = vocabularyContext;
                    if (!htVocabularyContexts.Contains(childVocabularyContext.XPath))
                    {
                        htVocabularyContexts.Add(childVocabularyContext.XPath, childVocabularyContext);
                    }
                    //add entirely vocabulary REGION path to hashTable context
                    VocabularyContext parentVocabularyContext = getParentContext(childVocabularyContext);

                    // Climbs to the root, adding ancestors and linking each child to its parent,
                    // until getParentContext returns null.
                    while (parentVocabularyContext != null)
                    {
                        if (!htVocabularyContexts.Contains(parentVocabularyContext.XPath))
                        {
                            htVocabularyContexts.Add(parentVocabularyContext.XPath, parentVocabularyContext);
                        }
                        childVocabularyContext.ParentContext = parentVocabularyContext;
                        childVocabularyContext = parentVocabularyContext;
                        parentVocabularyContext = getParentContext(childVocabularyContext);
                    }
                }
            }

            ArrayList alVocabularyContexts = new ArrayList();
            // Starting from a null parent collects the root contexts first.
            sortVocabularyContexts(htVocabularyContexts, alVocabularyContexts, null);

            return alVocabularyContexts;

        }

        protected VocabularyContext getParentContext(VocabularyContext vocabularyContext)
        {
            // Virtual contexts carry their parent in memory. Others are fetched through
            // IWebAppPolicyManager by GuidParent. A null or empty GuidParent, or an exception from
            // the lookup, returns null, which makes the context a root.
            if (vocabularyContext is VirtualVocabularyContext)
            {
                return (vocabularyContext as VirtualVocabularyContext).ParentContext;
            }
            else
            {
                if (vocabularyContext.GuidParent != null && vocabularyContext.GuidParent != Guid.Empty)
                   try
                    {
                    return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.GetVocabularyContext(vocabularyContext.GuidParent.Value);
                    }
                     catch
                    {
                        //Vocabulary Context does not exist in DB
                        return null;
                    }
            }
            return null;
        }

        private ArrayList sortVocabularyContexts(Hashtable htVocabularyContexts, ArrayList sortedVocabularyContexts, VocabularyContext parentContext)
        {
            ArrayList childrenVocabularyContext = new ArrayList();

            // All direct children of parentContext, matched with ==, are appended before
            // recursing, so every context comes after its parent. With root R, children A and B of
            // R, and C under A, the order is R, A, B, C. Order among siblings follows Hashtable
            // enumeration.
            foreach (VocabularyContext vocabularyContext in htVocabularyContexts.Values)
            {
                if (vocabularyContext.ParentContext == parentContext)
                {
                    childrenVocabularyContext.Add(vocabularyContext);
                    sortedVocabularyContexts.Add(vocabularyContext);
                }
            }

            foreach (VocabularyContext vocabularyContext in childrenVocabularyContext)
            {
                sortVocabularyContexts(htVocabularyContexts, sortedVocabularyContexts, vocabularyContext);
            }

            return sortedVocabularyContexts;
        }

        private bool isInCurrentContext(string xPath)
        {
            foreach (object vocabularyContext in alCurrentContexts)
            {
                if (((VocabularyContext)vocabularyContext).XPath == xPath)
                {
                    return true;
                }
            }
            return false;
        }

        public bool isEnabled()
        {
            if (!policyItem.Enabled)
            {
                return false;
            }

            // Both bounds are strict and use local time, so an item whose EnabledFromDate equals
            // the current time is not enabled.
            if (policyItem.EnabledFromDate < System.DateTime.Now && policyItem.EnabledToDate > System.DateTime.Now)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public Dictionary<string, VocabularyData> getUsedVocabulary()
        {
            // Disabled items return null rather than an empty dictionary.
            if (isEnabled())
            {
                return internalGetUsedVocabulary();
            }
            else
            {
                return null;
            }
        }

        public int CompareTo(object obj)
        {
            // A non-CPolicyItem argument throws InvalidCastException; the ordering itself comes
            // from PolicyItemVO.CompareTo.
            CPolicyItem toCompare = (CPolicyItem)obj;
            return policyItem.CompareTo(toCompare.policyItem);
        }
    }
}
