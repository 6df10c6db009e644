/*
 * A form with three numeric inputs, read and written through FirstNumber, SecondNumber and
 * ThirdNumber, that raises Accepted from AcceptClick. Accepted stores its subscribers with a
 * compare-and-swap loop, so concurrent add and remove calls do not overwrite each other's changes.
 * Whenever the form becomes enabled, focus moves to the first input.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.C1Input;
using C1.Win.C1Themes;

internal partial class InputDialog : Form
{
    private EventHandler accepted_EventHandler;
    private IContainer components;
    private C1Button acceptButton;
    private C1ThemeController themeController;
    private Label firstLabel;
    private Label secondLabel;
    private Label thirdLabel;

    public InputDialog()
    {
        InitializeComponent();
    }

    internal event EventHandler Accepted
    {
        add
        {
            var localHandler = accepted_EventHandler;
            EventHandler waterCompletedHandler;

            // CompareExchange returns the delegate it found. The loop ends only when that equals
            // the one the combined delegate was built from; otherwise another thread changed the
            // field and the combine is retried.
            do
            {
                waterCompletedHandler = localHandler;
                localHandler = System.Threading.Interlocked.CompareExchange(ref accepted_EventHandler, (EventHandler)Delegate.Combine(waterCompletedHandler, value), waterCompletedHandler);
            }
            while (localHandler != waterCompletedHandler);
        }
        remove
        {
            var localHandler = accepted_EventHandler;
            EventHandler waterCompletedHandler;

            // Same retry loop as add, using Delegate.Remove. Removing a handler that is not
            // subscribed leaves the list unchanged.
            do
            {
                waterCompletedHandler = localHandler;
                localHandler = System.Threading.Interlocked.CompareExchange(ref accepted_EventHandler, (EventHandler)Delegate.Remove(waterCompletedHandler, value), waterCompletedHandler);
            }
            while (localHandler != waterCompletedHandler);
        }
    }

    internal double FirstNumber
    {
        get { return (firstInput.Value); }
        set { firstInput.Value = value; }
    }

    internal double SecondNumber
    {
        get { return (secondInput.Value); }
        set { secondInput.Value = value; }
    }

    internal double ThirdNumber
    {
        get { return (thirdInput.Value); }
        set { thirdInput.Value = value; }
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
        EventArgs chk = e;

        base.OnEnabledChanged(chk);

        // Focus moves only when the form is enabled, not when it is disabled.
        if (Enabled)
            firstInput.Focus();
    }

    private void AcceptClick(object sender, EventArgs e)
    {
        // Copying the field first means an unsubscribe between the null check and the call cannot
        // leave a null delegate to invoke.
        EventHandler acceptedHandler = accepted_EventHandler;

        if (acceptedHandler != null)
            acceptedHandler(this, e);
    }

    protected override void Dispose(bool disposing)
    {
        bool chk = disposing;
        bool trueStatement = true;

        // Owned components are disposed only on explicit disposal. The base call runs either way.
        if (chk == trueStatement)
        {
            if (components != null)
                components.Dispose();
        }

        base.Dispose(disposing);
    }
}
