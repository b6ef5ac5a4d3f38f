/*
 * Boolean comparison that is true when ComparisonExpression's Compare result is positive.
 */
namespace PrireNor.PAL.XPath
{
    using System;

    /// <summary>
    /// Xpath expression to evaluate greater than
    /// </summary>
    public class GreaterThanExpression : ComparisonExpression
    {
        //----------------------
        // CONSTRUCTORS
        //----------------------
        public GreaterThanExpression(IComparable elem1, IComparable elem2)
            : base(elem1, elem2)
        {

        }

        //---------------------
        // XPATH  METHODS
        //--------------------
        public override object eval()
        {
            // Equal operands give a Compare result of 0 and therefore false here, whereas
            // GreaterEqualsThanExpression's >= returns true for them.
            return this.Compare() > 0;
        }
    }
}
