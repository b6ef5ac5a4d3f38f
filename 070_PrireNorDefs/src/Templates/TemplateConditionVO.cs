/*
 * Abstract base for template conditions: an id plus two Guid references; subclasses add the
 * template, and bindings match conditions on Id.
 */
using System;

namespace PrireNor.Defs.Templates
{
    public abstract class TemplateConditionVO
    {
        #region Variables

        /// <summary>
        /// Id is the value TemplateBindingVO.getLetterCondition compares against.
        /// </summary>
        protected int id;
        protected Guid guidBooleanExpression;
        protected Guid ruleGuid;

        #endregion

        #region Properties

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public Guid GuidBooleanExpression
        {
            get { return guidBooleanExpression; }
            set { guidBooleanExpression = value; }
        }

        public Guid RuleGuid
        {
            get { return ruleGuid; }
            set { ruleGuid = value; }
        }

        #endregion
    }
}
