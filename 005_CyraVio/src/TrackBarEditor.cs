/*
 * Property grid editor that shows a TrackBar drop-down bounded by the TrackBarRangeAttribute on
 * the edited property. It returns the value unchanged when the attribute or the editor service is
 * missing.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

[System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
public class TrackBarEditor : UITypeEditor
{
public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
{
return UITypeEditorEditStyle.DropDown;
}

public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
{
var params_ = context.PropertyDescriptor.Attributes[typeof(TrackBarRangeAttribute)] as TrackBarRangeAttribute;
if (params_ != null)
{
var editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
if (editorService != null)
{
// Tick spacing follows the range width: 0..19 gives a width of 19 and ticks every 1, 0..150 gives
// ticks every 10, and 0..500 gives ticks every 100.
int width = params_.Maximum - params_.Minimum;
int freq = 1;
if (width < 20) { freq = 1; }
else if (width < 200) { freq = 10; }
else { freq = 100; }
using (var trackBar = new TrackBar())
{
trackBar.Minimum = params_.Minimum;
trackBar.Maximum = params_.Maximum;
// value must be a boxed int, and a value outside Minimum..Maximum makes TrackBar throw
// ArgumentOutOfRangeException.
trackBar.Value = (int)value;
trackBar.TickFrequency = freq;
// Blocks until the drop-down closes, after which the slider position becomes the new value.
editorService.DropDownControl(trackBar);
value = trackBar.Value;
}
}
}
return value;
}
}
