namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar
{
    /// <summary>
    /// Token and node types of the complex xpath grammar, as the tree nodes from
    /// PrirenorComplexXPathParser carry them (ITree.Type). ANTLR numbers its token types from 4.
    /// </summary>
    public enum GrammarNodeType
    {
        XPath = 4,
        XPathRoot,
        XPathSuper,
        XPathItem,
        XPathFilter,
        XPathFunction,
        XPathNowExpr,
        RuleExpression,
        Parentheses,
        In,
        NotIn,
        AndToken,
        OrToken,
        EqualToken,
        EqualEqualToken,
        NotEqualToken,
        BangEqualToken,
        GreaterThanToken,
        GreaterThanOrEqualToken,
        LessThanToken,
        LessThanOrEqualToken,
        LikeToken,
        IsNullToken,
        IsNotNullToken,
        NullToken,
        NumberToken,
        StringToken,
        BooleanToken,
        NameToken,
        ScopeToken
    }
}
