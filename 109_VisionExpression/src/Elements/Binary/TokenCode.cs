namespace Vision.Expression.Elements.Binary
{
    /// <summary>
    /// Creation codes of the operator tokens, as OperatorTokenHashTable registers them and
    /// OperatorFactory maps them to operator classes.
    /// </summary>
    public enum TokenCode
    {
        MULTIPLY_TOKEN = 1,
        DIVIDE_BY_TOKEN = 2,
        ADD_TOKEN = 3,
        SUBSTRACT_TOKEN = 4,
        AND_OPERATOR = 5,
        OR_OPERATOR = 6,
        EQUALS_TO_OPERATOR = 7,
        NOT_EQUALS_TO_OPERATOR = 8,
        GREATER_THAN_OPERATOR = 9,
        GREATER_OR_EQUALS_THAN_OPERATOR = 10,
        LESS_THAN_OPERATOR = 11,
        LESS_OR_EQUALS_THAN_OPERATOR = 12,
        OPEN_PARENTHESIS = 13,
        LOGICAL_NEGATION = 14,
        LIKE_OPERATOR = 15,
        IN_OPERATOR = 16,
        IS_NULL = 17,
        IS_NOT_NULL = 18
    }
}
