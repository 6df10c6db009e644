using System.Windows.Forms;

internal partial class ConfirmDialog
{
    private System.ComponentModel.IContainer components = null;

    private Panel m_optionPanel;

    private CheckBox m_optionCheckBox;

    private Button m_okButton;

    private Button m_cancelButton;

    private void InitializeComponent()
    {
        this.m_optionPanel = new Panel();
        this.m_optionCheckBox = new CheckBox();
        this.m_okButton = new Button();
        this.m_cancelButton = new Button();
        this.m_optionPanel.SuspendLayout();
        this.SuspendLayout();
        this.m_optionCheckBox.Location = new System.Drawing.Point(12, 8);
        this.m_optionCheckBox.Size = new System.Drawing.Size(200, 20);
        this.m_optionPanel.Controls.Add(this.m_optionCheckBox);
        this.m_optionPanel.Location = new System.Drawing.Point(0, 0);
        this.m_optionPanel.Size = new System.Drawing.Size(240, 36);
        this.m_okButton.Location = new System.Drawing.Point(36, 44);
        this.m_okButton.Size = new System.Drawing.Size(80, 26);
        this.m_okButton.Text = "OK";
        this.m_okButton.Click += new System.EventHandler(this.OnOkClick);
        this.m_cancelButton.Location = new System.Drawing.Point(124, 44);
        this.m_cancelButton.Size = new System.Drawing.Size(80, 26);
        this.m_cancelButton.Text = "Cancel";
        this.m_cancelButton.Click += new System.EventHandler(this.OnCancelClick);
        this.AcceptButton = this.m_okButton;
        this.CancelButton = this.m_cancelButton;
        this.ClientSize = new System.Drawing.Size(240, 80);
        this.Controls.Add(this.m_optionPanel);
        this.Controls.Add(this.m_okButton);
        this.Controls.Add(this.m_cancelButton);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.m_optionPanel.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
