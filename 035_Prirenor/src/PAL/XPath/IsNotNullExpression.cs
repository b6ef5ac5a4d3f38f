namespace PrireNor.PAL.XPath
{
    using System;

    /// <summary>
    /// 	Verify is a element no is Null.
    /// </summary>	
    internal class IsNotNullExpression : IsNullExpression
    {
        #region Constructors

        /// <summary>
        /// Xpath expression constructor
        /// </summary>
        /// <param name="element">Element that is evaluated</param>
        public IsNotNullExpression(object element)
            : base(element)
        {

        }

        #endregion

        #region Implements abstract methods

        /// <summary>
        /// Evaluate the expression
        /// </summary>
        /// <returns>true or false</returns>
        public override object eval()
        {
            // This is the negation of IsNullExpression, so an empty ArrayList also counts as null
            // here.
            return !(Convert.ToBoolean(base.eval()));
        }

        #endregion
    }
}
