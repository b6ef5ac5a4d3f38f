/*
 * Letter binding whose constructor first resolves vocabulary contexts from the binding XPath and
 * then wraps each letter condition VO in a CLetterCondition. The override replaces templateData
 * with an Int-typed VirtualVocabularyData for Get use, built on the root context and lastContext.
 * Each condition receives that data's Key as its xPath.
 */
using System.Collections.Generic;

using Prirenor.Trace;
using PrireNor.Defs.Templates;
using PrireNor.PAL;
using PrireNor.Rules.BusinessPolicies;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;

using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DataServices.Rules.Policies;

using Prirenor.Injection;
using PrireNor.Rules;
using Prirenor.MD.BusinessLogic;

namespace PrireNor.Rules.Templates
{
    /// <summary>
    /// A Letter Template Binding Wrapper
    /// </summary>
    public class CLetterBinding : CTemplateBinding
    {
        #region Constructors
        public CLetterBinding(LetterBindingVO letterBinding, int idBaseEntity)
            : base(letterBinding, idBaseEntity)
        {
            // Must run before the loop, because it sets the templateData whose Key each condition
            // receives.
            loadVocabularyContexts(letterBinding.XPath);
            
            //Create Template Condition List
            foreach (LetterConditionVO conditionVO in letterBinding.Conditions)
            {
                CLetterCondition templateCondition = new CLetterCondition(conditionVO, templateData.Key);
                templateConditions.Add(templateCondition);
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// lastContext is read only after the base call has processed the XPath.
        /// </summary>
        protected override string loadVocabularyContexts(string xPath)
        {
            //Load root context
            string rootcontext = base.loadVocabularyContexts(xPath);

            //Set the CTemplateData to be the destination context
            templateData = new VirtualVocabularyData(rootcontext, Prirenor.DA.Defs.EDataType.Int, EDestinationUse.Get, this.lastContext);

            return rootcontext;
        }
        #endregion

    }
}
