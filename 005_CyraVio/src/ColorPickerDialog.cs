/*
 * A modal color picker form that keeps the edited color as one HSV value and mirrors it into a 2D
 * field, a 1D slider, six numeric boxes and a split swatch. The radio buttons choose a PickerMode,
 * which decides which component the slider varies and which two the field varies. Input arrives
 * from the field, the slider, the numeric boxes or the preview. Each path writes into color and
 * then calls update methods that push color back out to the other controls. The duringUpdate flag
 * stops the numeric handlers from reacting to those pushes, and ContainsFocus checks gate when
 * field and slider positions are read back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public class ColorPickerDialog : Form {
   /// <summary>
   /// Current mode, changed through the Mode property so that every change redraws the controls.
   /// </summary>
   private PickerMode mode;
   /// <summary>
   /// True while updateNumbers writes the numeric boxes, so their ValueChanged handlers skip
   /// writing back into color and skip re-running updateAll.
   /// </summary>
   private bool duringUpdate;
   private IContainer components;
   private Button btnCancel;
   private Button btnOk;
   private Label label1;
   private Label label2;
   private SplitColorPanel colorPanel;
   private Label label3;
   private Label label4;
   private Label label5;
   private NumericUpDown numBlue;
   private NumericUpDown numGreen;
   private NumericUpDown numRed;
   private NumericUpDown numValue;
   private NumericUpDown numSaturation;
   private NumericUpDown numHue;
   private RadioButton radGreen;
   private RadioButton radBlue;
   private RadioButton radRed;
   private RadioButton radValue;
   private RadioButton radSaturation;
   private RadioButton radHue;
   private PickerField pickerField;
   private HueSlider slider;
   private ColorPreview preview;
   /// <summary>
   /// original is the color set through SelectedColor, shown on the right half of colorPanel and
   /// restored on each show; color is the live edit shown on the left half. Both start as red.
   /// </summary>
   private HsvColor original = new HsvColor(Color.Red);
   private HsvColor color = new HsvColor(Color.Red);

   /// <summary>
   /// Setting the mode always triggers a full refresh, even when the mode is unchanged.
   /// </summary>
   private PickerMode Mode { set {
      mode = value;
      updateAll();
      }
   }

   /// <summary>
   /// Reading converts the live HSV value to an opaque Color. Writing resets both original and the
   /// live color and paints both panel halves with the new value, so no difference is shown at
   /// first.
   /// </summary>
   public Color SelectedColor { get { return color.ToColor(); } set { original = color = new HsvColor(value); colorPanel.RightColor = colorPanel.LeftColor = value; } }

   /// <summary>
   /// The first three modes put one HSV component on the slider; the last three put one RGB channel
   /// there.
   /// </summary>
   private enum PickerMode { Hue = 0, Saturation = 1, Value = 2, Red = 3, Green = 4, Blue = 5 }

   /// <summary>
   /// The code treats all three components as fractions from 0 to 1: the numeric boxes scale hue by
   /// 360 and saturation and value by 100. ToColor always forces alpha to 255.
   /// </summary>
   private struct HsvColor {
      internal float Hue, Saturation, Value;
      internal HsvColor(Color color) {
         Hue = ColorExtensions.GetHueFraction(color);
         Saturation = ColorExtensions.GetSaturation(color);
         Value = ColorExtensions.GetBrightness(color);
      }
      internal Color ToColor() { return Color.FromArgb(255, ColorExtensions.FromHsv(Hue, Saturation, Value)); }
   }

   /// <summary>
   /// The right panel half shows the original color and the left half the live color; later updates
   /// change only the left half.
   /// </summary>
   public ColorPickerDialog() {
      InitializeComponent();
      preview.Size = ColorPreview.SwatchSize;
      preview.BackColor = SystemColors.Control;
      colorPanel.RightColor = original.ToColor();
      colorPanel.LeftColor = color.ToColor();
   }

   /// <summary>
   /// Each showing discards earlier unconfirmed edits by copying original into color, then switches
   /// back to hue mode and refreshes.
   /// </summary>
   protected override void OnShown(EventArgs e) {
      base.OnShown(e);
      color = original;
      Mode = PickerMode.Hue;
      updateAll();
   }

   private void preview_ColorChanged(object e, EventArgs h) {
      color = new HsvColor(preview.Color);
      updateAll();
   }

   /// <summary>
   /// The field is not repainted here because its gradient depends only on the component the field
   /// does not change. Without focus, nothing is read back and only the slider, numbers and swatch
   /// are refreshed from the existing color.
   /// </summary>
   private void pickerField_PositionChanged(object e, EventArgs h) {
      if (ContainsFocus) {
         readField();
      }
      updateSlider();
      updateNumbers();
      colorPanel.LeftColor = color.ToColor();
   }

   /// <summary>
   /// Mirrors the field handler; the slider gradient is not repainted because it depends only on
   /// components the slider does not change.
   /// </summary>
   private void slider_PositionChanged(object e, EventArgs h) {
      if (ContainsFocus) {
         readSlider();
      }
      updateField();
      updateNumbers();
      colorPanel.LeftColor = color.ToColor();
   }

   /// <summary>
   /// Each radio handler acts only when its button becomes checked, so the uncheck event of the
   /// previously checked button causes no extra refresh.
   /// </summary>
   private void radHue_CheckedChanged(object e, EventArgs h) {
      if (radHue.Checked) Mode = PickerMode.Hue;
   }

   private void radSaturation_CheckedChanged(object e, EventArgs h) {
      if (radSaturation.Checked) Mode = PickerMode.Saturation;
   }

   private void radValue_CheckedChanged(object e, EventArgs h) {
      if (radValue.Checked) Mode = PickerMode.Value;
   }

   private void radRed_CheckedChanged(object e, EventArgs h) {
      if (radRed.Checked) Mode = PickerMode.Red;
   }

   private void radGreen_CheckedChanged(object e, EventArgs h) {
      if (radGreen.Checked) Mode = PickerMode.Green;
   }

   private void radBlue_CheckedChanged(object e, EventArgs h) {
      if (radBlue.Checked) Mode = PickerMode.Blue;
   }

   /// <summary>
   /// Converts degrees to a fraction, e.g. 180 becomes 0.5. If the hue radio is not checked yet,
   /// checking it raises CheckedChanged, whose handler sets Mode and refreshes, so both branches
   /// end in updateAll.
   /// </summary>
   private void numHue_ValueChanged(object e, EventArgs h) {
      if (!duringUpdate) {
         color.Hue = (((float)numHue.Value) / 360);
         if (radHue.Checked) updateAll();
         else radHue.Checked = true;
      }
   }

   /// <summary>
   /// Percent to fraction, e.g. 25 becomes 0.25; the radio logic matches the hue handler.
   /// </summary>
   private void numSaturation_ValueChanged(object e, EventArgs h) {
      if (!duringUpdate) {
         color.Saturation = (((float)numSaturation.Value) / 100);
         if (radSaturation.Checked) updateAll();
         else radSaturation.Checked = true;
      }
   }

   private void numValue_ValueChanged(object e, EventArgs h) {
      if (!duringUpdate) {
         color.Value = (((float)numValue.Value) / 100);
         if (radValue.Checked) updateAll();
         else radValue.Checked = true;
      }
   }

   /// <summary>
   /// An RGB edit cannot be written into the HSV fields directly, so the color is converted to RGB,
   /// one channel is replaced and HSV is recomputed. The byte cast stays in range because the box
   /// maximum is 255.
   /// </summary>
   private void numRed_ValueChanged(object e, EventArgs h) {
      if (!duringUpdate) {
         Color s = color.ToColor();
         color = new HsvColor(Color.FromArgb(s.A, (byte)numRed.Value, s.G, s.B));
         if (radRed.Checked) updateAll();
         else radRed.Checked = true;
      }
   }

   private void numGreen_ValueChanged(object e, EventArgs h) {
      if (!duringUpdate) {
         Color s = color.ToColor();
         color = new HsvColor(Color.FromArgb(s.A, s.R, (byte)numGreen.Value, s.B));
         if (radGreen.Checked) updateAll();
         else radGreen.Checked = true;
      }
   }

   private void numBlue_ValueChanged(object e, EventArgs h) {
      if (!duringUpdate) {
         Color s = color.ToColor();
         color = new HsvColor(Color.FromArgb(s.A, s.R, s.G, (byte)numBlue.Value));
         if (radBlue.Checked) updateAll();
         else radBlue.Checked = true;
      }
   }

   /// <summary>
   /// Pushes color out to every view: the radio, the numbers, the field and slider gradients, their
   /// marker positions and the left swatch half.
   /// </summary>
   private void updateAll() {
      updateMode();
      updateNumbers();
      updateField();
      updateSlider();
      updateFieldPosition();
      updateSliderPosition();
      colorPanel.LeftColor = color.ToColor();
   }

   /// <summary>
   /// Checking the radio raises CheckedChanged only if it was unchecked. When the mode came from
   /// that radio, it is already checked, so no second refresh follows.
   /// </summary>
   private void updateMode() {
      switch (mode) {
         case PickerMode.Saturation: radSaturation.Checked = true; break;
         case PickerMode.Value: radValue.Checked = true; break;
         case PickerMode.Red: radRed.Checked = true; break;
         case PickerMode.Green: radGreen.Checked = true; break;
         case PickerMode.Blue: radBlue.Checked = true; break;
         default: radHue.Checked = true; break;
      }
   }

   /// <summary>
   /// For example, Hue 0.5 and Saturation 0.25 show as 180 and 25.
   /// </summary>
   private void updateNumbers() {
      Color c = color.ToColor();
      duringUpdate = true;
      numRed.Value = c.R;
      numGreen.Value = c.G;
      numBlue.Value = c.B;
      numHue.Value = (decimal)(color.Hue * 360);
      numSaturation.Value = (decimal)(color.Saturation * 100);
      numValue.Value = (decimal)(color.Value * 100);
      duringUpdate = false;
   }

   /// <summary>
   /// Paints the two components the mode leaves free. In hue mode the corners are white, the pure
   /// hue at full saturation and value, black and transparent, so the field spans saturation and
   /// value at the current hue. In RGB modes the corners hold the fixed channel at its current
   /// value and pair 0 and 255 of the other two channels.
   /// </summary>
   private void updateField() {
      switch (mode) {
         case PickerMode.Saturation:
            pickerField.FillWithSaturation(color.Saturation, 256);
            return;
         case PickerMode.Value:
            pickerField.FillWithValue(color.Value, 256);
            return;
         case PickerMode.Red: {
               Color m = color.ToColor();
               pickerField.FillCorners(Color.FromArgb(m.R, 255, 0), Color.FromArgb(m.R, 255, 255), Color.FromArgb(m.R, 0, 0), Color.FromArgb(m.R, 0, 255), 32);
               return;
            }
         case PickerMode.Green: {
               Color m = color.ToColor();
               pickerField.FillCorners(Color.FromArgb(255, m.G, 0), Color.FromArgb(255, m.G, 255), Color.FromArgb(0, m.G, 0), Color.FromArgb(0, m.G, 255), 32);
               return;
            }
         case PickerMode.Blue: {
               Color m = color.ToColor();
               pickerField.FillCorners(Color.FromArgb(255, 0, m.B), Color.FromArgb(255, 255, m.B), Color.FromArgb(0, 0, m.B), Color.FromArgb(0, 255, m.B), 32);
               return;
            }
         default:
            pickerField.FillOverlaid(Color.White, ColorExtensions.FromHsv(color.Hue, 1, 1), Color.Black, Color.Transparent, 256);
            return;
      }
   }

   /// <summary>
   /// Spans the mode's own component while holding the others at their current values, e.g. in red
   /// mode from (0, G, B) to (255, G, B). In hue mode it shows all hues at full saturation and
   /// value.
   /// </summary>
   private void updateSlider() {
      switch (mode) {
         case PickerMode.Saturation:
            slider.FillBetween(ColorExtensions.FromHsv(color.Hue, 0, color.Value), ColorExtensions.FromHsv(color.Hue, 1, color.Value), 256);
            return;
         case PickerMode.Value:
            slider.FillBetween(ColorExtensions.FromHsv(color.Hue, color.Saturation, 0), ColorExtensions.FromHsv(color.Hue, color.Saturation, 1), 256);
            return;
         case PickerMode.Red: {
               Color m = color.ToColor();
               slider.FillBetween(Color.FromArgb(0, m.G, m.B), Color.FromArgb(255, m.G, m.B), 256);
               return;
            }
         case PickerMode.Green: {
               Color m = color.ToColor();
               slider.FillBetween(Color.FromArgb(m.R, 0, m.B), Color.FromArgb(m.R, 255, m.B), 256);
               return;
            }
         case PickerMode.Blue: {
               Color m = color.ToColor();
               slider.FillBetween(Color.FromArgb(m.R, m.G, 0), Color.FromArgb(m.R, m.G, 255), 256);
               return;
            }
         default:
            slider.FillHues(1, 1, 256);
            return;
      }
   }

   /// <summary>
   /// Axis pairs must match readField: saturation mode uses (hue, value), value mode (hue,
   /// saturation), red (blue, green), green (blue, red), blue (green, red) and hue mode
   /// (saturation, value). Channels are scaled to 0..1 by dividing by 255.
   /// </summary>
   private void updateFieldPosition() {
      switch (mode) {
         case PickerMode.Saturation:
            pickerField.Position = new PointF(color.Hue, color.Value);
            return;
         case PickerMode.Value:
            pickerField.Position = new PointF(color.Hue, color.Saturation);
            return;
         case PickerMode.Red: {
               Color m = color.ToColor();
               pickerField.Position = new PointF(m.B / 255f, m.G / 255f);
               return;
            }
         case PickerMode.Green: {
               Color m = color.ToColor();
               pickerField.Position = new PointF(m.B / 255f, m.R / 255f);
               return;
            }
         case PickerMode.Blue: {
               Color m = color.ToColor();
               pickerField.Position = new PointF(m.G / 255f, m.R / 255f);
               return;
            }
         default:
            pickerField.Position = new PointF(color.Saturation, color.Value);
            return;
      }
   }

   /// <summary>
   /// Places the marker at the mode's component as a fraction, e.g. a red channel of 51 gives 0.2.
   /// </summary>
   private void updateSliderPosition() {
      switch (mode) {
         case PickerMode.Saturation:
            slider.Position = color.Saturation;
            return;
         case PickerMode.Value:
            slider.Position = color.Value;
            return;
         case PickerMode.Red:
            slider.Position = color.ToColor().R / 255f;
            return;
         case PickerMode.Green:
            slider.Position = color.ToColor().G / 255f;
            return;
         case PickerMode.Blue:
            slider.Position = color.ToColor().B / 255f;
            return;
         default:
            slider.Position = color.Hue;
            return;
      }
   }

   /// <summary>
   /// HSV modes write the fractions straight into color, while RGB modes rebuild it from rounded
   /// 8-bit channels, which loses HSV precision. Example: in red mode with red 200 and position
   /// (0.5, 1.0), green becomes 255 and blue becomes Math.Round(127.5) = 128, because halves round
   /// to even.
   /// </summary>
   private void readField() {
      PointF p = pickerField.Position;
      switch (mode) {
         case PickerMode.Saturation:
            color.Hue = p.X;
            color.Value = p.Y;
            break;
         case PickerMode.Value:
            color.Hue = p.X;
            color.Saturation = p.Y;
            break;
         case PickerMode.Red: {
               Color m = color.ToColor();
               color = new HsvColor(Color.FromArgb(m.R, (int)Math.Round(p.Y * 255), (int)Math.Round(p.X * 255)));
               break;
            }
         case PickerMode.Green: {
               Color m = color.ToColor();
               color = new HsvColor(Color.FromArgb((int)Math.Round(p.Y * 255), m.G, (int)Math.Round(p.X * 255)));
               break;
            }
         case PickerMode.Blue: {
               Color m = color.ToColor();
               color = new HsvColor(Color.FromArgb((int)Math.Round(p.Y * 255), (int)Math.Round(p.X * 255), m.B));
               break;
            }
         default:
            color.Saturation = p.X;
            color.Value = p.Y;
            break;
      }
      preview.Color = color.ToColor();
   }

   /// <summary>
   /// Mirrors readField for the single slider component. For example, in green mode a position of
   /// 0.2 gives green Math.Round(51) = 51 while red and blue stay the same.
   /// </summary>
   private void readSlider() {
      float v = slider.Position;
      switch (mode) {
         case PickerMode.Saturation:
            color.Saturation = v;
            break;
         case PickerMode.Value:
            color.Value = v;
            break;
         case PickerMode.Red: {
               Color m = color.ToColor();
               color = new HsvColor(Color.FromArgb((int)Math.Round(v * 255), m.G, m.B));
               break;
            }
         case PickerMode.Green: {
               Color m = color.ToColor();
               color = new HsvColor(Color.FromArgb(m.R, (int)Math.Round(v * 255), m.B));
               break;
            }
         case PickerMode.Blue: {
               Color m = color.ToColor();
               color = new HsvColor(Color.FromArgb(m.R, m.G, (int)Math.Round(v * 255)));
               break;
            }
         default:
            color.Hue = v;
            break;
      }
      preview.Color = color.ToColor();
   }

   /// <summary>
   /// Disposes the designer component container along with the form.
   /// </summary>
   protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
         components.Dispose();
      }
      base.Dispose(disposing);
   }

   /// <summary>
   /// The RGB boxes get a maximum of 255 and hue gets 360. Saturation and value keep the
   /// NumericUpDown default of 100, which matches the percent scale in updateNumbers. BeginInit and
   /// EndInit bracket the numeric boxes so that their properties apply together. Text and layout
   /// come from the form's resources, keyed by control names.
   /// </summary>
   private void InitializeComponent() {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ColorPickerDialog));
      btnCancel = new Button();
      btnOk = new Button();
      label1 = new Label();
      label2 = new Label();
      label3 = new Label();
      label4 = new Label();
      label5 = new Label();
      numBlue = new NumericUpDown();
      numGreen = new NumericUpDown();
      numRed = new NumericUpDown();
      numValue = new NumericUpDown();
      numSaturation = new NumericUpDown();
      numHue = new NumericUpDown();
      radGreen = new RadioButton();
      radBlue = new RadioButton();
      radRed = new RadioButton();
      radValue = new RadioButton();
      radSaturation = new RadioButton();
      radHue = new RadioButton();
      colorPanel = new SplitColorPanel();
      pickerField = new PickerField();
      slider = new HueSlider();
      preview = new ColorPreview();
      ((ISupportInitialize)numBlue).BeginInit();
      ((ISupportInitialize)numGreen).BeginInit();
      ((ISupportInitialize)numRed).BeginInit();
      ((ISupportInitialize)numValue).BeginInit();
      ((ISupportInitialize)numSaturation).BeginInit();
      ((ISupportInitialize)numHue).BeginInit();
      SuspendLayout();
      resources.ApplyResources(btnCancel, StringTable.jau(24105));
      btnCancel.DialogResult = DialogResult.Cancel;
      btnCancel.Name = StringTable.jau(24105);
      btnCancel.UseVisualStyleBackColor = true;
      resources.ApplyResources(btnOk, StringTable.jau(24116));
      btnOk.DialogResult = DialogResult.OK;
      btnOk.Name = StringTable.jau(24116);
      btnOk.UseVisualStyleBackColor = true;
      resources.ApplyResources(label1, StringTable.jau(24067));
      label1.Name = StringTable.jau(24067);
      resources.ApplyResources(label2, StringTable.jau(24068));
      label2.Name = StringTable.jau(24068);
      resources.ApplyResources(label3, StringTable.jau(24086));
      label3.Name = StringTable.jau(24086);
      resources.ApplyResources(label4, StringTable.jau(20967));
      label4.Name = StringTable.jau(20967);
      resources.ApplyResources(label5, StringTable.jau(20987));
      label5.Name = StringTable.jau(20987);
      resources.ApplyResources(numBlue, StringTable.jau(20934));
      numBlue.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
      numBlue.Name = StringTable.jau(20934);
      numBlue.ValueChanged += new EventHandler(numBlue_ValueChanged);
      resources.ApplyResources(numGreen, StringTable.jau(20941));
      numGreen.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
      numGreen.Name = StringTable.jau(20941);
      numGreen.ValueChanged += new EventHandler(numGreen_ValueChanged);
      resources.ApplyResources(numRed, StringTable.jau(20955));
      numRed.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
      numRed.Name = StringTable.jau(20955);
      numRed.ValueChanged += new EventHandler(numRed_ValueChanged);
      numValue.Increment = new decimal(new int[] { 5, 0, 0, 0 });
      resources.ApplyResources(numValue, StringTable.jau(20899));
      numValue.Name = StringTable.jau(20899);
      numValue.ValueChanged += new EventHandler(numValue_ValueChanged);
      numSaturation.Increment = new decimal(new int[] { 5, 0, 0, 0 });
      resources.ApplyResources(numSaturation, StringTable.jau(20905));
      numSaturation.Name = StringTable.jau(20905);
      numSaturation.ValueChanged += new EventHandler(numSaturation_ValueChanged);
      numHue.Increment = new decimal(new int[] { 15, 0, 0, 0 });
      resources.ApplyResources(numHue, StringTable.jau(20922));
      numHue.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
      numHue.Name = StringTable.jau(20922);
      numHue.ValueChanged += new EventHandler(numHue_ValueChanged);
      resources.ApplyResources(radGreen, StringTable.jau(20866));
      radGreen.Name = StringTable.jau(20866);
      radGreen.UseVisualStyleBackColor = true;
      radGreen.CheckedChanged += new EventHandler(radGreen_CheckedChanged);
      resources.ApplyResources(radBlue, StringTable.jau(20879));
      radBlue.Name = StringTable.jau(20879);
      radBlue.UseVisualStyleBackColor = true;
      radBlue.CheckedChanged += new EventHandler(radBlue_CheckedChanged);
      resources.ApplyResources(radRed, StringTable.jau(20885));
      radRed.Name = StringTable.jau(20885);
      radRed.UseVisualStyleBackColor = true;
      radRed.CheckedChanged += new EventHandler(radRed_CheckedChanged);
      resources.ApplyResources(radValue, StringTable.jau(20892));
      radValue.Name = StringTable.jau(20892);
      radValue.UseVisualStyleBackColor = true;
      radValue.CheckedChanged += new EventHandler(radValue_CheckedChanged);
      resources.ApplyResources(radSaturation, StringTable.jau(20841));
      radSaturation.Name = StringTable.jau(20841);
      radSaturation.UseVisualStyleBackColor = true;
      radSaturation.CheckedChanged += new EventHandler(radSaturation_CheckedChanged);
      resources.ApplyResources(radHue, StringTable.jau(20857));
      radHue.Checked = true;
      radHue.Name = StringTable.jau(20857);
      radHue.TabStop = true;
      radHue.UseVisualStyleBackColor = true;
      radHue.CheckedChanged += new EventHandler(radHue_CheckedChanged);
      colorPanel.BorderStyle = BorderStyle.FixedSingle;
      resources.ApplyResources(colorPanel, StringTable.jau(20800));
      colorPanel.Name = StringTable.jau(20800);
      resources.ApplyResources(pickerField, StringTable.jau(20815));
      pickerField.Name = StringTable.jau(20815);
      pickerField.Position = (PointF)resources.GetObject(StringTable.jau(20827));
      pickerField.PositionChanged += new EventHandler(pickerField_PositionChanged);
      resources.ApplyResources(slider, StringTable.jau(20791));
      slider.Name = StringTable.jau(20791);
      slider.PositionChanged += new EventHandler(slider_PositionChanged);
      resources.ApplyResources(preview, StringTable.jau(20738));
      preview.Name = StringTable.jau(20738);
      preview.Color = Color.Empty;
      preview.ColorChanged += new EventHandler(preview_ColorChanged);
      AcceptButton = btnOk;
      AutoScaleMode = AutoScaleMode.None;
      CancelButton = btnCancel;
      resources.ApplyResources(this, StringTable.jau(20744));
      Controls.Add(btnCancel);
      Controls.Add(btnOk);
      Controls.Add(label1);
      Controls.Add(label2);
      Controls.Add(colorPanel);
      Controls.Add(label3);
      Controls.Add(label4);
      Controls.Add(label5);
      Controls.Add(numBlue);
      Controls.Add(numGreen);
      Controls.Add(numRed);
      Controls.Add(numValue);
      Controls.Add(numSaturation);
      Controls.Add(numHue);
      Controls.Add(radGreen);
      Controls.Add(radBlue);
      Controls.Add(radRed);
      Controls.Add(radValue);
      Controls.Add(radSaturation);
      Controls.Add(radHue);
      Controls.Add(pickerField);
      Controls.Add(slider);
      Controls.Add(preview);
      FormBorderStyle = FormBorderStyle.FixedToolWindow;
      Name = StringTable.jau(20754);
      ShowInTaskbar = false;
      ((ISupportInitialize)numBlue).EndInit();
      ((ISupportInitialize)numGreen).EndInit();
      ((ISupportInitialize)numRed).EndInit();
      ((ISupportInitialize)numValue).EndInit();
      ((ISupportInitialize)numSaturation).EndInit();
      ((ISupportInitialize)numHue).EndInit();
      ResumeLayout(false);
      PerformLayout();
   }
}
