/*
 * Evaluates a letter template binding against a work item. It fetches the binding for the letter
 * and base entity, and builds a vocabulary from the binding's used terms plus an idCase variable.
 * It then evaluates the binding with that vocabulary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrireNor.PAL;
using PrireNor.Rules.BusinessPolicies;
using PrireNor.Rules.Templates;
using PrireNor.WFES.ProcessEngine;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Injection.Attributes;

namespace PrireNor.WFES.ProcessEngine.Letters
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class LetterManager : ILetterManager
    {
        /// <summary>
        /// Execute letter bindings
        /// </summary>
        public void Execute(
            int idLetter, 
            int idCase, 
            int idBaseEntity, 
            ICAPIWorkItem apiWorkItem, 
            IScopeable scope,
            bool supportScope)
        {
            // The binding is fetched before the scope check, so the lookup also runs on calls that
            // then throw.
            var letterBinding = CTemplateBindingManager.getLetterBinding(idLetter, idBaseEntity);
            if (!supportScope)
            {
                throw new Exception("The process must support scopes to use letter bindings");
            }
            Dictionary<string, VocabularyData> vocab = letterBinding.getUsedVocabulary();
            var vars = new Hashtable();
            vars.Add("idCase", idCase);
            // idCase is the only extra variable handed to the vocabulary.
            var voc = new CVocabulary(apiWorkItem, scope, vocab, vars);

            letterBinding.eval(voc);
        }
    }
}
