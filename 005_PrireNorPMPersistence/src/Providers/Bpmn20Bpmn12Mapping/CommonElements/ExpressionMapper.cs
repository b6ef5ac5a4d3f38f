/*
 * Converts expressions in both directions between the BPMN 2.0 and BPMN 1.2 entity models. Both
 * public BPMN 1.2 conversions share one private builder, which chooses between a plain expression
 * and a TimeDateExpression, and a FormalExpression's Language becomes the expression language.
 * Going to BPMN 2.0, the body is split into text lines on Environment.NewLine. ToBpmn20 yields a
 * FormalExpression only when a language is set, while ToBpmn20FormalExpression always does and
 * prefixes the Id.
 */
using System;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.Commons;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements
{
    /// <summary>
    /// Expression mapper
    /// </summary>
    [DefaultInterfaceImplementation]
    internal class ExpressionMapper : IExpressionMapper
    {
        #region IExpressionMapper Members

        public BusinessEntities.BPMN.Expression ToBpmn12(BusinessEntities.BPMN20.Expression bpmn20Expression)
        {
            return this.ToBpmn12(bpmn20Expression, false);
        }

        public TimeDateExpression ToBpmn12TimeDateExpression(
            BusinessEntities.BPMN20.Expression bpmn20Expression)
        {
            // The cast holds because passing true makes the private builder create a
            // TimeDateExpression.
            return ToBpmn12(bpmn20Expression, true).CastTo<TimeDateExpression>();
        }

        /// <summary>
        /// Throws ArgumentNullException on null input. The Id is copied only when it parses as a
        /// Guid; otherwise the result keeps its default Id. A null or empty Text array leaves
        /// ExpressionBody unset.
        /// </summary>
        private BusinessEntities.BPMN.Expression ToBpmn12(
            BusinessEntities.BPMN20.Expression bpmn20Expression,
            bool isTimeDateExpression)
        {
            if (bpmn20Expression == null)
                throw new ArgumentNullException("bpmn20Expression");

            var returnValue = isTimeDateExpression
                ? new TimeDateExpression()
                : new BusinessEntities.BPMN.Expression();

            if (StringUtil.IsGuid(bpmn20Expression.Id))
                returnValue.Id = new Guid(bpmn20Expression.Id);

            returnValue.Documentation = bpmn20Expression.Documentation;

            //Check Formal Expression
            if (bpmn20Expression is BusinessEntities.BPMN20.FormalExpression)
            {
                returnValue.ExpressionLanguage = bpmn20Expression.CastTo<BusinessEntities.BPMN20.FormalExpression>().Language;
            }

            if (bpmn20Expression.Text != null && bpmn20Expression.Text.Length > 0)
            {
                returnValue.ExpressionBody = StringUtil.AppendArray(bpmn20Expression.Text);
            }

            return returnValue;
        }

        /// <summary>
        /// The BPMN 1.2 Guid Id is written in its string form, which ToBpmn12 can parse back. A
        /// null or empty ExpressionLanguage gives a plain Expression rather than a
        /// FormalExpression.
        /// </summary>
        public BusinessEntities.BPMN20.Expression ToBpmn20(BusinessEntities.BPMN.Expression bpmn12Expression)
        {
            if (bpmn12Expression == null)
                throw new ArgumentNullException("bpmn12Expression");

            BusinessEntities.BPMN20.Expression returnValue;
            if (string.IsNullOrEmpty(bpmn12Expression.ExpressionLanguage))
            {
                returnValue = new BusinessEntities.BPMN20.Expression();
            }
            else
            {
                returnValue = new BusinessEntities.BPMN20.FormalExpression();
                returnValue.CastTo<BusinessEntities.BPMN20.FormalExpression>().Language =
                    bpmn12Expression.ExpressionLanguage;
            }

            returnValue.Id = bpmn12Expression.Id.ToString();
            returnValue.Documentation = bpmn12Expression.Documentation;

            if (bpmn12Expression.ExpressionBody != null)
            {
                // Split keeps empty entries, so a body of "a", NewLine, NewLine, "b" gives three
                // lines, "a", "" and "b", and an empty body gives one empty line.
                returnValue.Text =
                    bpmn12Expression.ExpressionBody.Split(new String[] { Environment.NewLine },
                        StringSplitOptions.None);
            }

            return returnValue;
        }
        public BusinessEntities.BPMN20.FormalExpression ToBpmn20FormalExpression(
            BusinessEntities.BPMN.Expression bpmn12Expression)
        {
            if (bpmn12Expression == null)
                throw new ArgumentNullException("bpmn12Expression");

            BusinessEntities.BPMN20.FormalExpression returnValue = new BusinessEntities.BPMN20.FormalExpression();
            returnValue = new BusinessEntities.BPMN20.FormalExpression();
            returnValue.Language = bpmn12Expression.ExpressionLanguage;

            // Unlike ToBpmn20, the Id gets an "Expression_" prefix, so a Guid id becomes
            // "Expression_" followed by the Guid text. ToBpmn12's Guid check then does not copy it
            // back. Language is copied even when it is null or empty.
            returnValue.Id = string.Format("Expression_{0}", bpmn12Expression.Id);
            returnValue.Documentation = bpmn12Expression.Documentation;

            if (bpmn12Expression.ExpressionBody != null)
            {
                returnValue.Text =
                    bpmn12Expression.ExpressionBody.Split(new String[] { Environment.NewLine },
                        StringSplitOptions.None);
            }

            return returnValue;
        }

        #endregion
    }
    
}
