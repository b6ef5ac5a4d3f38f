using Prirenor.Injection.Attributes;
using Prirenor.Settings;

namespace Prirenor.Metadata.Settings
{
    /// <summary>
    /// The product settings by key: the same reading as 051's <see cref="SettingsReader"/>
    /// (066 already takes that reader for this contract), registered for <see cref="ISettingsFactory"/>.
    /// </summary>
    [DefaultInterfaceImplementation(typeof(ISettingsFactory), LifetimeScopeType.Transient)]
    public class SettingsFactory : SettingsReader, ISettingsFactory
    {
    }
}
