/*
 * A BPMN 1.x expression holding a body and the language it is written in, both free strings.
 * CopyFrom copies both after the base fields, but only when the source is an Expression. Clone
 * builds a fresh Expression and fills it that way.
 */
using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// BPMN 1.x expression: a body written in a language.
    /// </summary>
    [Serializable]
    public class Expression : SupportingElement
    {
        public Expression()
            : base()
        {
        }

        public string ExpressionBody { get; set; }

        public string ExpressionLanguage { get; set; }

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            Expression expression = obj as Expression;
            if (expression != null)
            {
                this.ExpressionBody = expression.ExpressionBody;
                this.ExpressionLanguage = expression.ExpressionLanguage;
            }
        }

        public override object Clone()
        {
            Expression expression = new Expression();
            expression.CopyFrom(this);
            return expression;
        }
    }
}
