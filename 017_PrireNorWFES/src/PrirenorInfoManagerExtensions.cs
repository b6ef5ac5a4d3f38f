using System;
using Prirenor.DA;
using Prirenor.Metadata.Configuration;

namespace PrireNor.WFES
{
    /// <summary>
    /// The form of IPrirenorInfoManager.GetValue the alarm behaviour calls: with
    /// throwNotImplementedException false, a key the installation does not implement reads as null
    /// instead of throwing NotImplementedException.
    /// </summary>
    internal static class PrirenorInfoManagerExtensions
    {
        internal static string GetValue(this IPrirenorInfoManager manager, PrirenorInfoKeys key, CConfiguration configuration, bool throwNotImplementedException)
        {
            try
            {
                return manager.GetValue(key, configuration);
            }
            catch (NotImplementedException) when (!throwNotImplementedException)
            {
                return null;
            }
        }
    }
}
