namespace PrireNor.PAL.XPath
{
    using System;

    /// <summary>
    /// 	Verify is a element no is Empty.
    /// </summary>	
    public class IsNotEmptyExpression : IsEmptyExpression
    {
        #region Constructors

        /// <summary>
        /// Xpath expression constructor
        /// </summary>
        /// <param name="element">Element that is evaluated</param>
        public IsNotEmptyExpression(object element)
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
            // This is the plain negation of IsEmptyExpression, so null gives false.
            return !(Convert.ToBoolean(base.eval()));
        }

        #endregion
    }
}
