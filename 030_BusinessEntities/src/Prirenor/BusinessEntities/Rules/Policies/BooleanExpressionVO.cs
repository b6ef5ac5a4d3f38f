/*
 * Represents a reusable boolean rule expression as a policy item, carrying its rule code text, an
 * optional context entity and workflow, and the vocabulary it uses. The public constructor and the
 * static CreateBooleanExpression build the same object, always enabled across the widest date
 * window. TrueBooleanExpressionVO is a fixed instance whose name is "true" and whose code is
 * empty.
 */
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using Prirenor.DA.Defs;
using System;
using System.Collections.Generic;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    public class BooleanExpressionVO : PolicyItemVO
    {
        /// <summary>
        /// Backing field shared by Code and BooleanExpressionCodeVO, so setting either property
        /// changes both.
        /// </summary>
        private PreconditionCodeVO booleanExpressionCodeVO;
        private Guid? idContextEntity;
        private Guid? idContextWorkflow;
        private bool reusable;


        public Guid? IdContextEntity
        {
            get { return idContextEntity; }
            set { idContextEntity = value; }
        }


        public Guid? IdContextWorkflow
        {
            get { return idContextWorkflow; }
            set { idContextWorkflow = value; }
        }


        public bool Reusable
        {
            get { return reusable; }
            set { reusable = value; }
        }

        public Guid? IdRuleFamily { get; set; }

        public PreconditionCodeVO Code
        {
            get { return booleanExpressionCodeVO; }
            set { booleanExpressionCodeVO = value; }
        }

        public PreconditionCodeVO BooleanExpressionCodeVO
        {
            get { return booleanExpressionCodeVO; }
            set { booleanExpressionCodeVO = value; }
        }


        /// <summary>
        /// Sets the inherited PolicyItemVO fields directly. The rule code goes into xmlCode,
        /// enabled is forced true, and the validity window runs from DateTime.MinValue to MaxValue,
        /// so no date limits it.
        /// </summary>
        public BooleanExpressionVO(Guid id,
            string name,
            string displayName,
            string description,
            string ruleCode,
            Guid? idContextEntity,
            Guid? idContextWorkflow,
            bool reusable)
        {
            Guid = id;
            this.name = name;
            this.displayName = displayName;
            this.description = description;
            xmlCode = ruleCode;
            enabled = true;
            enabledFromDate = DateTime.MinValue;
            enabledToDate = DateTime.MaxValue;
            this.idContextEntity = idContextEntity;
            this.idContextWorkflow = idContextWorkflow;
            this.reusable = reusable;
        }

        public static BooleanExpressionVO CreateBooleanExpression(Guid id,
                                                                  string name,
                                                                  string displayName,
                                                                  string description,
                                                                  string ruleCode,
                                                                  Guid? idContextEntity,
                                                                  Guid? idContextWorkflow,
                                                                  bool reusable)
        {
            return new BooleanExpressionVO(id,
                                          name,
                                          displayName,
                                          description,
                                          ruleCode,
                                          idContextEntity,
                                          idContextWorkflow,
                                          reusable);
        }

        public void SetUsedVocabulary(IReadOnlyDictionary<string, IVocabularyData> vocabulary)
        {
            // Copies the entries into a new mutable dictionary through
            // DictionaryExtensions.ToDictionary, so later adds or removals on the caller's
            // dictionary are not seen. A null argument throws when it is enumerated.
            usedVocabulary = vocabulary.ToDictionary();
        }


    }

    public class TrueBooleanExpressionVO : BooleanExpressionVO
    {
        /// <summary>
        /// Has no context entity or workflow and is not reusable.
        /// </summary>
        public TrueBooleanExpressionVO() : base(Guid.Empty, "true", "true", "true", "", null, null, false)
        {
        }
    }
}
