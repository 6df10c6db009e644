// Stand-in for ComponentOne's C1.Win.C1Themes (not served by NuGet): the theme controller and theme
// with the members the forms use; themes have no effect (GetColor gives Color.Empty, the control's
// default colour).
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.C1Themes
{
    public interface IC1ThemeControl
    {
        void ThemeChanged(object theme);
    }

    public class C1Theme
    {
        public Color GetColor(string name)
        {
            return Color.Empty;
        }
    }

    public class C1ThemeController : Component
    {
    }
}
