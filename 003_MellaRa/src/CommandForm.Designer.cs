internal partial class CommandForm
{
    private System.ComponentModel.IContainer components = null;
}
