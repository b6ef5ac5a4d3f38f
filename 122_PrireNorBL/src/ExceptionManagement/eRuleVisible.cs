namespace PrireNor.BL.ExceptionManagement
{
    /// <summary>
    /// Result of a render's visibility rule: 049's CMagicForm.EvalRule returns it as an int that is
    /// also read with Convert.ToBoolean, so false is 0 and true is 1.
    /// </summary>
    public enum eRuleVisible
    {
        RuleVisible_False = 0,
        RuleVisible_True = 1
    }
}
