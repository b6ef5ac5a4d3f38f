namespace PrireNor.Organization.SCIM.Resources {
    /// <summary>
    ///   The SCIM discovery documents (resource schemas, service provider configuration, resource
    ///   types), looked up by name in SCIMResources.resx.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SCIMResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal SCIMResources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PrireNor.Organization.SCIM.Resources.SCIMResources", typeof(SCIMResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ResourceSchemasRepresentation {
            get {
                return ResourceManager.GetString("ResourceSchemasRepresentation", resourceCulture);
            }
        }
        
        internal static string ResourceTypeRepresentation {
            get {
                return ResourceManager.GetString("ResourceTypeRepresentation", resourceCulture);
            }
        }
        
        internal static string ServiceProviderConfig {
            get {
                return ResourceManager.GetString("ServiceProviderConfig", resourceCulture);
            }
        }
    }
}
