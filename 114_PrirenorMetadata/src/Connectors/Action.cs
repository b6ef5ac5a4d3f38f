using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Connectors
{
    /// <summary>
    /// One action a connector offers: a custom (Node.js) action or a REST call.
    /// </summary>
    public class Action
    {
        public Guid Guid { get; set; }

        public string Name { get; set; }

        public ActionType ActionType { get; set; }

        public bool UseAuthentication { get; set; }

        public HttpOperation HttpOperation { get; set; }

        public string RestUrl { get; set; }

        public string ContentType { get; set; }

        public List<PropertyKeyValue> Headers { get; set; }
    }
}
