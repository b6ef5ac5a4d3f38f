/*
 * Supplies the fixed spelling of every operator in IAliasProvider. Symbols cover cases such as
 * "&&", "||", "!=" and ">=", and upper-case words cover LIKE, IN, IS NULL and IS NOT NULL. Each
 * property returns a constant string, and every member except Equals is virtual, so a subclass can
 * change individual spellings.
 */
using Vision.Expression.Interface;
namespace Vision.Expression.Util
{
    public class DefaultAliasProvider : IAliasProvider
    {
        public virtual string Add 
        { 
            get 
            {
                return "+";
            }
        }
        public virtual string And
        {
            get
            {
                return "&&";
            }
        }
        public virtual string DivideBy
        {
            get
            {
                return "/";
            }
        }
        /// <summary>
        /// Unlike the other properties this one is not virtual, so a subclass cannot change the
        /// equality spelling through override.
        /// </summary>
        public string Equals
        {
            get
            {
                return "=";
            }
        }
        public virtual string GreaterThanOrEquals
        {
            get
            {
                return ">=";
            }
        }
        public virtual string GreaterThan
        {
            get
            {
                return ">";
            }
        }
        public virtual string LessOrEquals
        {
            get
            {
                return "<=";
            }
        }
        public virtual string LessThan
        {
            get
            {
                return "<";
            }
        }
        /// <summary>
        /// Word operators are returned in upper case. OperatorTokenHashTable registers every
        /// letter-case variant of like, in, is null and is not null, so these spellings are among
        /// those it recognises.
        /// </summary>
        public virtual string Like
        {
            get
            {
                return "LIKE";
            }
        }
        public virtual string Multiply
        {
            get
            {
                return "*";
            }
        }
        public virtual string NotEquals
        {
            get
            {
                // OperatorTokenHashTable also accepts "<>" with the same numbers as "!=".
                return "!=";
            }
        }
        public virtual string Or
        {
            get
            {
                return "||";
            }
        }
        public virtual string Substract
        {
            get
            {
                return "-";
            }
        }
        public virtual string LogicalNegation
        {
            get
            {
                return "!";
            }
        }
        /// <summary>
        /// Returns the same symbol as Substract, so unary and binary minus share one spelling.
        /// </summary>
        public virtual string Negation
        {
            get
            {
                return "-";
            }
        }
        public virtual string In
        {
            get
            {
                return "IN";
            }
        }
        public virtual string IsNull
        {
            get
            {
                return "IS NULL";
            }
        }
        public virtual string IsNotNull
        {
            get
            {
                return "IS NOT NULL";
            }
        }
        public DefaultAliasProvider()
        {
        }
    }
}
