using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace CyraVio.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager _resMan;
        
        private static global::System.Globalization.CultureInfo _resCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((_resMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CyraVio.Properties.Resources", typeof(Resources).Assembly);
                    _resMan = temp;
                }
                return _resMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return _resCulture;
            }
            set {
                _resCulture = value;
            }
        }
        
        internal static string ResourceText1 {
            get {
                return ResourceManager.GetString("AboutDialog_DedicationLabel.Text", _resCulture);
            }
        }
        
        internal static System.Drawing.Icon ResourceIcon1 {
            get {
                object obj = ResourceManager.GetObject("AboutDialog.Icon", _resCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string ResourceText2 {
            get {
                return ResourceManager.GetString("AboutDialog_OkButton.Text", _resCulture);
            }
        }
        
        internal static string ResourceText3 {
            get {
                return ResourceManager.GetString("AboutDialog.Text", _resCulture);
            }
        }
        
        internal static System.Drawing.Bitmap ResourceBitmap1 {
            get {
                object obj = ResourceManager.GetObject("AddressBook_16x", _resCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ResourceText4 {
            get {
                return ResourceManager.GetString("BathymetricDialog_AzimuthLabel.Text", _resCulture);
            }
        }
        
        internal static string ResourceText5 {
            get {
                return ResourceManager.GetString("BathymetricDialog_BottomComputeButton.Text", _resCulture);
            }
        }
        
        internal static string ResourceText6 {
            get {
                return ResourceManager.GetString("BathymetricDialog_CancelButton.Text", _resCulture);
            }
        }
        
        internal static string ResourceText7 {
            get {
                return ResourceManager.GetString("BathymetricDialog_ErrorHeaderLabel.Text", _resCulture);
            }
        }
        
        internal static string ResourceText8 {
            get {
                return ResourceManager.GetString("BathymetricDialog_GeneralSettingsHeaderLabel.Text", _resCulture);
            }
        }
        
        internal static System.Drawing.Icon ResourceIcon2 {
            get {
                object obj = ResourceManager.GetObject("BathymetricDialogIcon", _resCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string ResourceText9 {
            get {
                return ResourceManager.GetString("BathymetricDialog.Text", _resCulture);
            }
        }
        
        internal static string ResourceText10 {
            get {
                return ResourceManager.GetString("Critical", _resCulture);
            }
        }
        
        internal static System.Drawing.Bitmap ResourceBitmap2 {
            get {
                object obj = ResourceManager.GetObject("Bitmap", _resCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon ResourceIcon3 {
            get {
                object obj = ResourceManager.GetObject("Icon", _resCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
