// Stand-in for ComponentOne's C1.Win.C1SplitContainer (not served by NuGet): a container whose
// C1SplitterPanels stack in it, each a Panel.
using System.Windows.Forms;

namespace C1.Win.C1SplitContainer
{
    public class C1SplitContainer : Panel
    {
    }

    public class C1SplitterPanel : Panel
    {
    }
}
