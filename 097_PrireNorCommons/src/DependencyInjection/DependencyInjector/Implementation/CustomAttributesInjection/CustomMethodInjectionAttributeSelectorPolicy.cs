using System.Linq;
using System.Reflection;
using Prirenor.Injection.Attributes;
using Microsoft.Practices.ObjectBuilder2;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.ObjectBuilder;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation.CustomAttributesInjection
{
    /// <summary>
    /// Contains the default algorithm for how Unity 1.2 selects methods
    /// to inject.
    /// </summary>
    public class CustomMethodInjectionAttributeSelectorPolicy : MethodSelectorPolicyBase<DependencyInjectionMethodAttribute>
    {
        #region Methods
        #region Protected

        /// <summary>
        /// When overridden in a derived class, creates an <see cref="IDependencyResolverPolicy"/>
        /// object for the given <paramref name="parameter"/>.
        /// </summary>
        /// <param name="parameter">Parameter to create the resolver for.</param>
        /// <returns>The created resolver object.</returns>
        protected override IDependencyResolverPolicy CreateResolver(ParameterInfo parameter)
        {
            // Only attributes declared directly on the parameter are read (inherit is false).
            var attributes = new System.Collections.Generic.List<DependencyResolutionAttribute>(parameter.GetCustomAttributes(false).OfType<DependencyResolutionAttribute>());
            
            // With several resolution attributes, only the first one returned by reflection is
            // used.
            if (attributes.Count > 0)
                return attributes[0].CreateResolver(parameter.ParameterType);

            // Without an attribute the parameter resolves by its type with the default (null)
            // name.
            return new NamedTypeDependencyResolverPolicy(parameter.ParameterType, null);
        }
        #endregion
        #endregion
    }
}
