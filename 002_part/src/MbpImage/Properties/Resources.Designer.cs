// The plug-in's resources. Its texts are hidden: the .resx holds a token for each (GAPS.md "Hidden
// strings"), its images are blank 16x16 placeholders.
namespace MbpImage.Properties
{
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("MbpImage.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ik => ResourceManager.GetString("ik", resourceCulture);

        internal static string ip => ResourceManager.GetString("ip", resourceCulture);

        internal static string iq => ResourceManager.GetString("iq", resourceCulture);

        internal static string it => ResourceManager.GetString("it", resourceCulture);

        internal static string jg => ResourceManager.GetString("jg", resourceCulture);

        internal static string jh => ResourceManager.GetString("jh", resourceCulture);

        internal static global::System.Drawing.Bitmap ir => (global::System.Drawing.Bitmap)ResourceManager.GetObject("ir", resourceCulture);

        internal static global::System.Drawing.Bitmap iy => (global::System.Drawing.Bitmap)ResourceManager.GetObject("iy", resourceCulture);

        internal static global::System.Drawing.Bitmap je => (global::System.Drawing.Bitmap)ResourceManager.GetObject("je", resourceCulture);
    }
}
