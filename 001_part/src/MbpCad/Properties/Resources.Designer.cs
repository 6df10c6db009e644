namespace MbpCad.Properties {
    /// <summary>
    ///   The CAD plug-in's resources (Resources.resx): token strings and blank placeholder images.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("MbpCad.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static System.Drawing.Bitmap bbu {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("bbu", resourceCulture)));
            }
        }
        
        internal static string bbh {
            get {
                return ResourceManager.GetString("bbh", resourceCulture);
            }
        }
        
        internal static string bcc {
            get {
                return ResourceManager.GetString("bcc", resourceCulture);
            }
        }
        
        internal static string TrayExit {
            get {
                return ResourceManager.GetString("TrayExit", resourceCulture);
            }
        }
    }
}
