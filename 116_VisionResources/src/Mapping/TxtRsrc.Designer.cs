// Vision.Resources.Mapping.TxtRsrc of the Vision.Resources assembly:
// the strongly typed resource class of the mapping component's messages, in the shape the resource generator gives.
// Only the items the code reads (027 MappingController), looked up by name in the .resx beside it.
namespace Vision.Resources.Mapping {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class TxtRsrc {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TxtRsrc() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Vision.Resources.Mapping.TxtRsrc", typeof(TxtRsrc).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string CannotLoadMappingError {
            get {
                return ResourceManager.GetString("CannotLoadMappingError", resourceCulture);
            }
        }
        
        public static string InputJsonParsingError {
            get {
                return ResourceManager.GetString("InputJsonParsingError", resourceCulture);
            }
        }
        
        public static string CannotMakeAdvanceTransformation {
            get {
                return ResourceManager.GetString("CannotMakeAdvanceTransformation", resourceCulture);
            }
        }
        
        public static string CannotMakeVisualTransformation {
            get {
                return ResourceManager.GetString("CannotMakeVisualTransformation", resourceCulture);
            }
        }
    }
}
