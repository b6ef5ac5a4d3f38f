/*
 * Carries the target of a REST action for authorization. The ASHX path sets both type properties
 * to the same type.
 */
namespace Prirenor.Web.RestServices.Framework.UrlResolution.Definitions.Models
{
    using System;
    using System.Reflection;

    public class RestActionContext
    {
        public Type HandlerType { get; set; }

        public MethodInfo Method { get; set; }

        public Type ClassContainer { get; set; }

        public bool IsAshxHandlerResource { get; set; }
    }
}
