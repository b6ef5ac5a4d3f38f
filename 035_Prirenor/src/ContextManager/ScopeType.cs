/*
 * Lists the kinds of scope, each with an explicit integer code from 0 to 6.
 */
namespace PrireNor.ContextManager
{
    public enum ScopeType
    {
        TYPE_CASE=0, //0
        TYPE_SCOPE=1, //1
        TYPE_AUTO=2,  //2
        TYPE_ADMIN=3,//3
        TYPE_INITIAL=4, //4
        TYPE_ADHOC_CASE=5,//5
        TYPE_ADHOC_AUTO=6//6
    }
}
