namespace Prirenor.Expression.Elements.Literals
{
    using Prirenor.Expression.Tokens;

    /// <summary>
    /// Class that store the litral with @keyword that are used for the parameters in SQL queries.
    /// </summary>
    public class ParameterLiteral : VariableLiteral
    {
        public ParameterLiteral(Token token) : base(token)
        {
        }
    }
}
