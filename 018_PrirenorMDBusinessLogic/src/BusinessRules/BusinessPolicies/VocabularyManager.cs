/*
 * Looks up vocabulary definitions through the vocabulary, definition and context services. The
 * main lookup gathers every definition reachable from one or more vocabularies, including those
 * under contexts nested at any depth found by a recursive walk. It then returns the id of the
 * first definition whose name matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Vocabulary;
using Prirenor.MD.BusinessEntities;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class VocabularyManager : IVocabularyManager
    {
        private readonly IVocabularyServices vocabularyServices;
        private readonly IDefinitionServices definitionServices;
        private readonly IContextServices contextServices;

        public VocabularyManager(IVocabularyServices vocabularyServices, IDefinitionServices definitionServices, IContextServices contextServices)
        {
            this.vocabularyServices = vocabularyServices;
            this.definitionServices = definitionServices;
            this.contextServices = contextServices;
        }

        /// <summary>
        /// Return the definition for an identifier
        /// </summary>
        /// <param name="parent">vocabulary id</param>
        /// <param name="name">name of the definition</param>
        /// <returns></returns>
        public Guid? GetDefinitionGuidByParent(Guid? parent, string name)
        {
            // With a parent, every vocabulary under it is searched; without one, only the global
            // vocabulary.
            var vocabularies = new List<Vocabulary>();

            if (parent != null)
                vocabularies.AddRange(vocabularyServices.GetByParentId((Guid)parent));
            else
                vocabularies.Add(vocabularyServices.GetGlobalVocabulary());

            var definitions = new List<Definition>();

            // Definitions are gathered in vocabulary order, each vocabulary's own definitions
            // before those of its contexts, so when two share a name the earliest collected wins.
            foreach (var vocabulary in vocabularies)
            {
                definitions.AddRange(definitionServices.GetByParentId(vocabulary.Id));
                foreach (var context in GetAllChildrenContext(vocabulary.Id))
                {
                    definitions.AddRange(definitionServices.GetByParentId(context.Id));
                }
            }

            // The name match is exact and case-sensitive; no match returns null.
            return definitions.Where(def => def.Name == name).FirstOrDefault()?.Id;
        }

        /// <summary>
        /// Obtains the identifier from a definition
        /// </summary>
        /// <param name="guidDefinition">guid to find</param>
        /// <returns></returns>
        public Guid? GetDefinitionGuidById(Guid? guidDefinition)
        {
            // guidDefinition must have a value, since the cast throws on null; an unknown id
            // returns null.
            return definitionServices.GetById((Guid)guidDefinition)?.Id;
        }

        /// <summary>
        /// Resolves the name of a vocabulary to display
        /// </summary>
        /// <param name="guidVocabulary">vocabulary's guid</param>
        /// <returns>vocabulary's name</returns>
        public string VocabularyName(Guid guidVocabulary)
        {
            return definitionServices.GetById(guidVocabulary)?.Name;
        }

        /// <summary>
        /// Get the context's children
        /// </summary>
        /// <param name="guidParent">father's id</param>
        /// <returns></returns>
        private List<Context> GetAllChildrenContext(Guid guidParent)
        {
            // Each level's immediate children are added before recursing into them, so the list
            // holds all descendants at any depth. For A with children B and C, where B has child
            // D, the result is B, C, D. The recursion ends at contexts with no children.
            var result = new List<Context>();

            var immediateChildren = contextServices.GetByParentId(guidParent);

            result.AddRange(immediateChildren);
            foreach (var child in immediateChildren)
            {
                result.AddRange(GetAllChildrenContext(child.Id));
            }

            return result;
        }
    }
}
