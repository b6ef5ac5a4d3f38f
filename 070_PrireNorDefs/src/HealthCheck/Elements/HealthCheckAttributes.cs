/*
 * Declares two attributes that can only be placed on methods. The first marks a health-check test
 * and carries its id and name, plus a description, an enabled flag, discovery visibility, scope
 * and architecture. The second is an empty marker.
 */
using PrireNor.Defs.HealthCheck.Definitions;

namespace PrireNor.Defs.HealthCheck.Elements
{
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class HealthCheckTestMethod : System.Attribute
    {
        public string Description { get; set; } = "";

        public bool Enabled { get; set; } = true;

        public bool HiddenForDiscover { get; set; }

        public string Id => _id;

        public HealthCheckScope Scope { get; set; }

        public HealthCheckArchitecture Architecture { get; set; }

        public string Name => _name;

        private readonly string _id;

        private readonly string _name;

        /// <summary>
        /// Id and name can only be set here, so every use of the attribute must pass both as
        /// positional arguments.
        /// </summary>
        public HealthCheckTestMethod(string id, string name)
        {
            _id = id;
            _name = name;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class HealthCheckInitModule : System.Attribute
    {
    }
}
