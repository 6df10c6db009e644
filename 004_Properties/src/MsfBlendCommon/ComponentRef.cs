using System.Reflection;
using System.Windows.Forms;

namespace MsfBlendCommon.Command
{
    /// <summary>
    /// A registered form: starting it opens the form; a form whose OnStart answers false does not
    /// open, and the command ends unconfirmed.
    /// </summary>
    public class ComponentRef<TForm> : CommandBase where TForm : Form, new()
    {
        protected override void OnStart()
        {
            base.OnStart();
            TForm form = new TForm();
            if (form is ICommandForm ownForm)
            {
                ownForm.Command = this;
            }
            MethodInfo onStart = typeof(TForm).GetMethod("OnStart", BindingFlags.Public | BindingFlags.Instance, null, System.Type.EmptyTypes, null);
            if (onStart != null && onStart.Invoke(form, null) is bool started && !started)
            {
                form.Dispose();
                Exit(false);
                return;
            }
            ShowForm(() => form);
        }
    }
}
