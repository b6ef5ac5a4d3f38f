namespace Prirenor.Expression.Elements.Binary
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Prirenor.Expression.Interface;
    using Prirenor.Expression.Tokens;

    /// <summary>
    ///     Relational between operator.
    /// </summary>
    public class BetweenOperator : BinaryOperator, IBooleanElement
    {
        private const string SQL_OPEN = "( ";

        private const string SQL_CLOSE = " )";

        private const string SQL_OPERATOR = " {0} ";

        public BetweenOperator(OperatorToken token) : base(token)
        {
        }

        public override string SQLToken
        {
            get { return "BETWEEN"; }
        }

        /// <summary>
        /// BETWEEN is rendered as the left operand, the keyword and the first bound value. The
        /// parent AND supplies the "AND" and the second value.
        /// </summary>
        public override void BuildSQLExpression(StringBuilder sbSQL, bool isBetweenAnd = false)
        {
            leftOperand.BuildSQLExpression(sbSQL);

            sbSQL.AppendFormat(SQL_OPERATOR, SQLToken);
            // The parameter text is used as a format string, so a brace in the value would make
            // AppendFormat throw.
            sbSQL.AppendFormat(GetParameters()[0]);
        }

        private string[] parameters = new string[2];

        public override object Resolve()
        {
            return ResolveBoolean();
        }

        /// <summary>
        /// Evaluation is a strict greater-than against the right operand only, like
        /// GreaterThanOperator. A null date gives false.
        /// </summary>
        public bool ResolveBoolean()
        {
            if (canResolveDateTime())
            {
                // Solve cases '> null' with dates',  in this case we return false
                if (!this.validateBothArgumentsDateTimeNotNull()) return false;

                return ((IDateTimeElement) leftOperand).ResolveDate().Ticks >
                       ((IDateTimeElement) rightOperand).ResolveDate().Ticks;
            }

            return ((INumericElement) leftOperand).ResolveNumeric() > ((INumericElement) rightOperand).ResolveNumeric();
        }

        protected override string GetAlias()
        {
            if (context.AliasProvider == null) return base.GetAlias();

            return context.AliasProvider.GreaterThan;
        }

        /// <summary>
        /// Returns list of strings needed to SQL lenguage, 
        /// <example>  @SELECT CaseID FROM Customer WHERE Created BETWEEN "1191/12/01" AND "1191/12/03", 
        /// in this case we return  ( Created , "1191/12/01", "1191/12/03" )</example>
        /// </summary>
        /// <returns></returns>
        public List<string> GetParameters()
        {
            // The parent is cast to AndOperator without a check, so BETWEEN must appear as the
            // left child of an AND or this cast throws.
            var andOperator = (AndOperator) parent;
            // The values are cached after the first call, or after a setter fills slot 0, so later
            // changes to the tree are not seen.
            if (parameters[0] != null)
                return parameters.ToList();

            // First argument
            parameters[0] = rightOperand.SQLToken;

            // In "x BETWEEN a AND b AND c" the parent's right side is itself an operator, so its
            // left operand gives b.
            if (andOperator.RightOperand is BinaryOperator)
                parameters[1] = ((BinaryOperator) andOperator.RightOperand).LeftOperand.SQLToken;
            else
                parameters[1] = andOperator.RightOperand.SQLToken;

            return parameters.ToList();
        }

        public void SetFirstParameter(string value)
        {
            parameters[0] = value;
        }

        /// <summary>
        /// Method inserts second argument on list, also setting into parent's right operand, 
        /// because the method BuildSQLWhere, is referened with alias parameter
        /// DISTINCT {0} BETWEEN @p0 AND @p1, 
        /// Where p0 is reference's to left operand parent, and p1 works similarly but with right operand of parent class., 
        /// </summary>
        /// <param name="value"></param>
        public void SetSecondParameter(string value)
        {
            // The alias is copied to the AND's right operand as well, so the SQL built for it
            // emits the parameter name, such as @p1, instead of the value.
            parameters[1] = value;
            ((AndOperator) Parent).RightOperand.Alias = value;
        }
    }
}
