/*
 * Holds a boolean rule expression as a policy item. The factory CreateBooleanExpression passes its
 * values to a protected constructor, which fills the inherited PolicyItemVO fields, marks the item
 * enabled over the widest date range, and records its context entity, context workflow and
 * reusability. The PreconditionCodeVO is not set during construction; it is assigned through
 * BooleanExpressionCodeVO and read back through either that property or Code.
 * TrueBooleanExpressionVO is a fixed instance with id -1 and the name "true".
 */
using System;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Represents BooleanExpression business entity.
    /// </summary>
    public class BooleanExpressionVO : PolicyItemVO
    {
        #region Attributes
        private PreconditionCodeVO booleanExpressionCodeVO;

        /// Id of the context form or grid to which the rule belongs to.
        private int idContextEntity;

        public int IdContextEntity
        {
            get { return this.idContextEntity; }
            set { this.idContextEntity = value; }
        }

        /// Id of the context workflow to which the rule belongs to.
        private int idContextWorkflow;

        public int IdContextWorkflow
        {
            get { return this.idContextWorkflow; }
            set { this.idContextWorkflow = value; }
        }

        /// Determines if the rule can be used out of the context
        private bool reusable;

        public bool Reusable
        {
            get { return this.reusable; }
            set { this.reusable = value; }
        }

        private int idRuleFamily;

        public int IdRuleFamily
        {
            get { return idRuleFamily; }
            set { idRuleFamily = value; }
        }
        #endregion

        /// <summary>
        /// Read-only alias of BooleanExpressionCodeVO; both return the same field, which stays null
        /// until that setter is used.
        /// </summary>
        public PreconditionCodeVO Code
        {
            get { return booleanExpressionCodeVO; }
        }

        public PreconditionCodeVO BooleanExpressionCodeVO
        {
            get { return booleanExpressionCodeVO; }
            set { booleanExpressionCodeVO = value; }
        }

        #region Policy Item Members
        protected BooleanExpressionVO( int id, string name, string displayName, string description, string ruleCode, int idContextEntity, int idContextWorkflow, bool reusable
            )
        {
            // Priority, _guid and usedVocabulary are not set here, so they keep their defaults of
            // 0, Guid.Empty and null.
            this.id = id;
            this.name = name;
            this.displayName = displayName;
            this.description = description;
            this.xmlCode = ruleCode;
            // Every expression built here starts enabled from DateTime.MinValue to
            // DateTime.MaxValue, so no date limit applies until these fields are changed.
            this.enabled = true;
            this.enabledFromDate = DateTime.MinValue;
            this.enabledToDate = DateTime.MaxValue;

            this.idContextEntity = idContextEntity;
            this.idContextWorkflow = idContextWorkflow;
            this.reusable = reusable;
        }

        public static BooleanExpressionVO CreateBooleanExpression(
                   int id, 
                   string name, 
                   string displayName, 
                   string description,
                   string ruleCode, 
                   int idContextEntity, 
                   int idContextWorkflow, 
                   bool reusable
        )
        {
            return new BooleanExpressionVO(id, name, displayName, description, ruleCode, idContextEntity, idContextWorkflow, reusable);
        }

    }

    public class TrueBooleanExpressionVO : BooleanExpressionVO
    {
        /// <summary>
        /// Uses an empty rule code and zero context ids, and is not reusable.
        /// </summary>
        public TrueBooleanExpressionVO()
            : base(-1, "true", "true", "true", "",
                    0, 0, false)
        {
        }
    }
}
#endregion
