using System.Collections.Generic;
using System.Reflection;
using Microsoft.Practices.ObjectBuilder2;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.ObjectBuilder;
using InjectionConstructorAttribute = Prirenor.Injection.Attributes.InjectionConstructorAttribute;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation.Extensions.InternalConstructors
{
    /// <summary>
    /// Default implementation for <see cref = "IConstructorSelectorPolicy" /> for being use in Unity.
    /// It selects the constructor with the most parameters or the developers marks the injection constructor with <see cref = "InjectionConstructorAttribute" />
    /// </summary>
    public class DefaultUnityInternalConstructorSelectorPolicy : ConstructorSelectorPolicyBase<InjectionConstructorAttribute>
    {
        /// <summary>
        /// Create the resolver for the param
        /// </summary>
        /// <param name="param">Paramater that needs to be resolved</param>
        /// <returns>The <see cref = "IDependencyResolverPolicy" /> that resolves the parameter.</returns>
        protected override IDependencyResolverPolicy CreateResolver(ParameterInfo param)
        {
            // Only resolution attributes declared directly on the parameter are read. Inherited
            // ones are not looked up.
            var customAttributes = new List<DependencyResolutionAttribute>(Sequence.OfType<DependencyResolutionAttribute>(param.GetCustomAttributes(false)));
            if (customAttributes.Count > 0)
            {
                // If several resolution attributes are present, the first one reflection returns
                // decides how the parameter is resolved.
                return customAttributes[0].CreateResolver(param.ParameterType);
            }

            // With no attribute, the parameter is resolved by its type alone with a null name,
            // which is the unnamed registration.
            return new NamedTypeDependencyResolverPolicy(param.ParameterType, null);
        }
    }
}
