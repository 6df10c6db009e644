/*
 * Plays a Win32 AnimateWindow effect whenever the form is shown or hidden through ShowWindow.
 * WndProc lets the base form handle WM_SHOWWINDOW first, then chooses AnimateShow or AnimateHide
 * from the message's wParam. Each of those turns its two mode properties into AnimateFlags by
 * indexing the MethodFlags and DirectionFlags tables, then passes the flags and the matching
 * duration to the native call. Show and hide settings are independent, and leaving either mode of
 * a pair at zero turns that animation off.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

public class AnimatedForm : Form {
    /// <summary>
    /// Windows sends this message to a window just before it is shown or hidden; wParam is nonzero
    /// for show.
    /// </summary>
    private const int WM_SHOWWINDOW = 0x0018;
    private HorizontalMode showHorizontal;
    private VerticalMode showVertical;
    private uint animationDuration;
    private HorizontalMode hideHorizontal;
    private VerticalMode hideVertical;
    private uint closeDuration;
    /// <summary>
    /// Sets each property to the value named in its DefaultValue attribute, so the designer treats
    /// a fresh form as unchanged and both animations start disabled.
    /// </summary>
    public AnimatedForm() {
        ShowHorizontal = default(HorizontalMode);
        ShowVertical = default(VerticalMode);
        AnimationDuration = 0u;
        HideHorizontal = default(HorizontalMode);
        HideVertical = default(VerticalMode);
        CloseDuration = 0u;
    }
    [DefaultValue(default(HorizontalMode))]
    public HorizontalMode ShowHorizontal {
        get {
            return showHorizontal;
        }
        set {
            showHorizontal = value;
        }
    }
    [DefaultValue(default(VerticalMode))]
    public VerticalMode ShowVertical {
        get {
            return showVertical;
        }
        set {
            showVertical = value;
        }
    }
    [DefaultValue(0)]
    public uint AnimationDuration {
        get {
            return animationDuration;
        }
        set {
            animationDuration = value;
        }
    }
    [DefaultValue(default(HorizontalMode))]
    public HorizontalMode HideHorizontal {
        get {
            return hideHorizontal;
        }
        set {
            hideHorizontal = value;
        }
    }
    [DefaultValue(default(VerticalMode))]
    public VerticalMode HideVertical {
        get {
            return hideVertical;
        }
        set {
            hideVertical = value;
        }
    }
    [DefaultValue(0)]
    public uint CloseDuration {
        get {
            return closeDuration;
        }
        set {
            closeDuration = value;
        }
    }
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    protected override void WndProc(ref Message m) {
        // The base handler runs first so the form's normal show and hide processing finishes
        // before any animation starts.
        base.WndProc(ref m);
        if (m.Msg != WM_SHOWWINDOW) {
            return;
        }
        if (this.DesignMode) {
            return;
        }
        // A nonzero lParam marks a show or hide caused by something else, such as the owner being
        // minimized, rather than a direct ShowWindow call; those are left unanimated.
        if (m.LParam.ToInt32() != 0) {
            return;
        }
        // A wParam of 1 means the window is becoming visible; any other value is treated as
        // hiding.
        if (m.WParam.ToInt32() == 1) {
            AnimateShow();
            return;
        }
        AnimateHide();
    }
    private void AnimateShow() {
        // Both modes must be nonzero, otherwise the form appears without animation. Example:
        // ShowHorizontal cast to 2 and ShowVertical cast to 6 give Activate | Slide |
        // HorizontalPositive | VerticalPositive.
        if (ShowHorizontal == 0) {
            return;
        }
        if (ShowVertical == 0) {
            return;
        }
        AnimateFlags flags = AnimateFlags.Activate;
        flags |= MethodFlags[(int)ShowHorizontal];
        flags |= DirectionFlags[(int)ShowVertical];
        SafeNativeMethods.AnimateWindow(this.Handle, AnimationDuration, flags);
    }
    private void AnimateHide() {
        if (HideHorizontal == 0) {
            return;
        }
        if (HideVertical == 0) {
            return;
        }
        // Hide makes AnimateWindow hide the window at the end of the effect; unlike the show path,
        // no Activate flag is added.
        AnimateFlags flags = AnimateFlags.Hide;
        flags |= MethodFlags[(int)HideHorizontal];
        flags |= DirectionFlags[(int)HideVertical];
        SafeNativeMethods.AnimateWindow(this.Handle, CloseDuration, flags);
    }
    /// <summary>
    /// Indexed by the integer value of a HorizontalMode. Indexes 0 and 1 add no method flag, so
    /// with index 1 AnimateWindow falls back to its default roll unless Center is chosen; any index
    /// past 3 throws IndexOutOfRangeException.
    /// </summary>
    private static readonly AnimateFlags[] MethodFlags = new AnimateFlags[]{
        AnimateFlags.None,
        AnimateFlags.None,
        AnimateFlags.Slide,
        AnimateFlags.Blend
    };
    /// <summary>
    /// Indexed by the integer value of a VerticalMode. Entries 6 to 9 combine one horizontal and
    /// one vertical direction for a diagonal effect, and any index past 9 throws.
    /// </summary>
    private static readonly AnimateFlags[] DirectionFlags = new AnimateFlags[]{
        AnimateFlags.None,
        AnimateFlags.Center,
        AnimateFlags.HorizontalPositive,
        AnimateFlags.HorizontalNegative,
        AnimateFlags.VerticalPositive,
        AnimateFlags.VerticalNegative,
        AnimateFlags.HorizontalPositive | AnimateFlags.VerticalPositive,
        AnimateFlags.HorizontalPositive | AnimateFlags.VerticalNegative,
        AnimateFlags.HorizontalNegative | AnimateFlags.VerticalPositive,
        AnimateFlags.HorizontalNegative | AnimateFlags.VerticalNegative
    };
    [SuppressUnmanagedCodeSecurity]
    private static class SafeNativeMethods {
        [DllImport("user32.dll", EntryPoint = "AnimateWindow")]
        public static extern int AnimateWindow(IntPtr hWnd, uint dwTimeMSec, AnimateFlags style);
    }
    /// <summary>
    /// These values match the AW_ constants that AnimateWindow takes in its flags argument.
    /// </summary>
    [Flags]
    private enum AnimateFlags : int {
        None = 0,
        HorizontalPositive = 1,
        HorizontalNegative = 2,
        VerticalPositive = 4,
        VerticalNegative = 8,
        Center = 16,
        Hide = 65536,
        Activate = 131072,
        Slide = 262144,
        Blend = 524288,
    }
}
