using System.Data;
using System.Reflection;
using PrireNor.EntityManager.Interfaces.CustomSource;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Replication reads with a command timeout. ICustomReplicationDA (029) has no timeout, while the
    /// entity manager's own replication classes take one as a fourth argument: a provider class that
    /// has GetEntity(string, string[], string, int) gets the timeout, any other the interface call.
    /// </summary>
    internal static class CustomReplicationDAExtensions
    {
        public static DataSet GetEntity(this ICustomReplicationDA replicationDA, string entitySource, string[] columnList, string optionalSourceFilter, int commandTimeout)
        {
            MethodInfo timed = replicationDA.GetType().GetMethod("GetEntity", new[] { typeof(string), typeof(string[]), typeof(string), typeof(int) });
            return timed != null
                ? (DataSet)timed.Invoke(replicationDA, new object[] { entitySource, columnList, optionalSourceFilter, commandTimeout })
                : replicationDA.GetEntity(entitySource, columnList, optionalSourceFilter);
        }
    }
}
