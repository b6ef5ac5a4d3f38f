namespace PrireNor.PAL.XPath
{
    using System;

    /// <summary>
    /// Xpath expression to evaluate less than equals
    /// </summary>
    public class LessEqualsThanExpression : ComparisonExpression
    {
        //----------------------
        // CONSTRUCTORS
        //----------------------
        public LessEqualsThanExpression(IComparable elem1, IComparable elem2)
            : base(elem1, elem2)
        {

        }

        //---------------------
        // XPATH  METHODS
        //--------------------
        public override object eval()
        {
            // Equal operands compare as 0, so equality counts as true here.
            return this.Compare() <= 0;
        }
    }
}
