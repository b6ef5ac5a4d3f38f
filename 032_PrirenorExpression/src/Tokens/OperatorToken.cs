using System;
using Prirenor.Expression.Tokens;

namespace Prirenor.Expression.Tokens
{
    /// <summary>
    /// A token that also carries a precedence and a creation code. Equality and ordering use the
    /// sum of the character codes.
    /// </summary>
    public class OperatorToken : Token, IComparable
    {
        private int precedence = 0;
        private int operatorCreationCode = 0;

        public OperatorToken(Token token, int precedence, int opCreationCode)
            : base(token.Representation)
        {
            this.precedence = precedence;
            this.operatorCreationCode = opCreationCode;
        }

        public int Precedence
        {
            get
            {
                return precedence;
            }
        }

        public int OperatorCreationCode
        {
            get { return operatorCreationCode; }
        }

        public override int GetHashCode()
        {
            // The sum of the codes is never negative for a non-empty representation, so taking the
            // modulo only keeps it within int range.
            return (int)(this.GetTokenHashCode() % Int32.MaxValue);
        }

        #region IComparable Members

        /// <summary>
        /// An int argument is compared as a raw hash sum. Another operator token is compared by its
        /// own sum. Any other object is compared against this token's own sum, which gives 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            long lvalue;
            if (obj is int)
                lvalue = (int)obj;
            else if (obj is OperatorToken)
                lvalue = ((OperatorToken)obj).GetTokenHashCode();
            else
                lvalue = this.GetTokenHashCode();

            return (int)(GetTokenHashCode() - lvalue);

        }

        #endregion
    }
}
