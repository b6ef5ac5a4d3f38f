using System;

namespace PrireNor.OAuth2.CustomAttributes
{
    /// <summary>
    /// The AllowOAuth2 attribute is used to mark the methods that allow access by OAuth2. 
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class AllowOAuth2Attribute : Attribute
    {
    }
}
