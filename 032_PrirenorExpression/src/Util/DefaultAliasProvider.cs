/*
 * Supplies the default spelling of each expression operator through IAliasProvider as fixed
 * strings. The word operators are upper case with single spaces between words, and symbol
 * operators use their usual characters. Every member except Equals is virtual, so a subclass can
 * change individual spellings while inheriting the rest.
 */
using System;
using Prirenor.Expression.Interface;

namespace Prirenor.Expression.Util
{
    public class DefaultAliasProvider : IAliasProvider
    {
        public virtual String Add
        {
            get { return "+"; }
        }

        public virtual String And
        {
            get
            {
                return "&&";
            }
        }

        public virtual String DivideBy
        {
            get { return "/"; }
        }

        /// <summary>
        /// Not virtual, unlike the other members, so a subclass cannot override this spelling.
        /// </summary>
        public string Equals
        {
            get
            {
                return "=";
            }
        }

        public virtual String GreaterThanOrEquals
        {
            get
            {
                return ">=";
            }
        }

        public virtual String GreaterThan
        {
            get
            {
                return ">";
            }
        }

        public virtual String LessOrEquals
        {
            get
            {
                return "<=";
            }
        }

        public virtual String LessThan
        {
            get
            {
                return "<";
            }
        }

        /// <summary>
        /// OperatorTokenHashTable registers every letter-case variant of the word operators, so
        /// upper-case spellings such as "LIKE" or "NOT IN" have entries there too.
        /// </summary>
        public virtual String Like
        {
            get { return "LIKE"; }
        }

        public virtual String NotLike
        {
            get { return "NOT LIKE"; }
        }

        public virtual String Multiply
        {
            get { return "*"; }
        }

        public virtual String NotEquals
        {
            get
            {
                return "!=";
            }
        }

        public virtual String Or
        {
            get
            {
                return "||";
            }
        }

        public virtual String Substract
        {
            get
            {
                return "-";
            }
        }

        public virtual String LogicalNegation
        {
            get
            {
                return "!";
            }
        }

        /// <summary>
        /// Same text as Substract, so the spelling alone does not tell unary negation from
        /// subtraction.
        /// </summary>
        public virtual String Negation
        {
            get { return "-"; }
        }

        public virtual String In
        {
            get
            {
                return "IN";
            }
        }

        public virtual String NotIn
        {
            get
            {
                return "NOT IN";
            }
        }
               
        public virtual String IsNull
        {
            get
            {
                return "IS NULL";
            }
        }

        public virtual String IsNotNull
        {
            get
            {
                return "IS NOT NULL";
            }
        }

        public virtual string IsEmpty
        {
            get
            {
                return "IS EMPTY";
            }
        }

        public virtual string IsNotEmpty
        {
            get
            {
                return "IS NOT EMPTY";
            }
        }
    }
}
