using System.Collections.Generic;

namespace Prirenor.Metadata.Connectors
{
    /// <summary>
    /// What a connector declares about the systems it connects to: the authentications it offers.
    /// </summary>
    public class SystemDefinition
    {
        public List<Authentication> Authentications { get; set; } = new List<Authentication>();
    }
}
