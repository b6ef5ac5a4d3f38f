using Microsoft.Practices.ObjectBuilder2;
using Microsoft.Practices.Unity;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation.CustomAttributesInjection
{
    /// <summary>
    /// An extension to configure a container with the default attribute
    /// handling at short-circuit time.
    /// </summary>
    /// <remarks>
    /// Adds:
    /// <list type="bullet">
    /// <item><see cref="CustomMethodInjectionAttributeSelectorPolicy"/> as default <see cref="IMethodSelectorPolicy"/></item>
    /// </list>
    /// </remarks>
    public class CustomDefaultInjectionAttributesExtension : UnityContainerExtension
    {
        #region Methods
        #region Initialize

        /// <summary>
        /// Initial the container with this extension's functionality.
        /// </summary>
        protected override void Initialize()
        {
            // SetDefault applies to every type that has no type-specific method selector, so only
            // methods marked with DependencyInjectionMethodAttribute are injected.
            this.Context.Policies.SetDefault<IMethodSelectorPolicy>(new CustomMethodInjectionAttributeSelectorPolicy());
        }
        #endregion
        #endregion
    }
}
