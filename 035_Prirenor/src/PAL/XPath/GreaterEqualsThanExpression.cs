namespace PrireNor.PAL.XPath
{
    using System;

    /// <summary>
    /// Xpath expression to evaluate greater than equals
    /// </summary>
    public class GreaterEqualsThanExpression : ComparisonExpression
    {

        public GreaterEqualsThanExpression(IComparable elem1, IComparable elem2)
            : base(elem1, elem2)
        {

        }

        public override object eval()
        {
            // Equal operands compare as 0, so equality counts as true here.
            return this.Compare() >= 0;
        }
    }
}
