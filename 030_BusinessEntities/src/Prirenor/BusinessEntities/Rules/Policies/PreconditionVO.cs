/*
 * Serializable precondition item of a policy, held in the fields it inherits from PolicyItemVO
 * plus its own code object, parent GUID and documentation GUID. The public constructor gives an
 * empty, enabled item. CreatePrecondition fills one from stored values through the private
 * constructor. Both leave Code null. Code must be assigned before BuildPreconditionContent runs,
 * because that method reads Code.UsedVocabulary to fill the inherited usedVocabulary.
 */
using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    [Serializable]
    public class PreconditionVO : PolicyItemVO
    {
        private PreconditionCodeVO preconditionCodeVO;
        private Guid _guidParent;
        private Guid? _guidPolicyDocumentation;
        private int _idScopeDef;

        #region Properties

        public PreconditionCodeVO Code
        {
            get { return preconditionCodeVO; }
            set { preconditionCodeVO = value; }
        }

        public Guid? GuidPolicyDocumentation
        {
            get { return _guidPolicyDocumentation; }
            set { _guidPolicyDocumentation = value; }
        }

        public Guid GuidParent
        {
            get { return _guidParent; }
            set { _guidParent = value; }
        }

        public Guid? GuidScopeDef{ get; set; }

        #endregion

        /// <summary>
        /// Defaults are priority 1 and enabled, with a date window covering the full DateTime range
        /// from MinValue to MaxValue. Every id is 0 and every text field is empty, and the
        /// vocabulary context list starts empty rather than null.
        /// </summary>
        public PreconditionVO()
        {
            this.id = 0;
            this.policyItemId = 0;
            this.name = "";
            this.displayName = "";
            this.description = "";
            this.xmlCode = "";
            this.priority = 1;
            this.enabled = true;
            this.enabledFromDate = DateTime.MinValue;
            this.enabledToDate = DateTime.MaxValue;

            this.alVocabularyContexts = new List<VocabularyContext>();
            this.idPolicyDocumentation = 0;
            this.idParentPrecondition = 0;
            this.preconditionCodeVO = null;
        }

        /// <summary>
        /// Sets the same enabled flag and full date window as the default constructor, but stores
        /// the given context list and policy version by reference. Code is not set here, so it
        /// keeps its default of null.
        /// </summary>
        private PreconditionVO(int id, int policyItemId, string name, string displayName, string description, int priority,
            int idPolicyDocumentation,
            int idParentPrecondition,
            List<VocabularyContext> alVocabularyContexts,
            string ruleCode, PolicyVersionVO policyVersion)
        {
            this.id = id;
            this.policyItemId = policyItemId;
            this.name = name;
            this.displayName = displayName;
            this.description = description;
            this.priority = priority;
            this.xmlCode = ruleCode;
            this.enabled = true;
            this.enabledFromDate = DateTime.MinValue;
            this.enabledToDate = DateTime.MaxValue;

            this.alVocabularyContexts = alVocabularyContexts;
            this.idPolicyDocumentation = idPolicyDocumentation;
            this.idParentPrecondition = idParentPrecondition;
            this.policyVersion = policyVersion;
        }

        /// <summary>
        /// Only public way to reach the private constructor; it forwards every argument unchanged.
        /// </summary>
        public static PreconditionVO CreatePrecondition(int id, int policyItemId,
         string name, string displayName, string description, int priority,
         int idPolicyDocumentation, int idParentPrecondition, List<VocabularyContext> alVocabularyContexts,
         string ruleCode, PolicyVersionVO policyVersion)
        {
            return new PreconditionVO(id, policyItemId, name, displayName, description, priority, idPolicyDocumentation,
            idParentPrecondition, alVocabularyContexts, ruleCode,
            policyVersion
            );
        }

        /// <summary>
        /// Builds the precondition content.
        /// Loads all vocabularies used
        /// </summary>
        public void BuildPreconditionContent()
        {
            // Replaces the inherited usedVocabulary with a dictionary built from
            // Code.UsedVocabulary, so it throws NullReferenceException while Code is still null.
            this.usedVocabulary = Code.UsedVocabulary.ToDictionary();
        }
    }
}
