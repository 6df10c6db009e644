/*
 * Manages one document's file lifecycle for a Windows Forms window: open and save dialogs, the
 * unsaved-changes flag, the window title and a prompt before discarding changes. Open and SaveCore
 * pick a path, showing a dialog when needed, then call OpenFile or SaveToFile. Those methods open
 * a stream and pass it to FileOpening or FileSaving handlers, which read or write the contents,
 * then raise FileOpened or FileSaved after the stream is closed. The Modified and FilePath setters
 * raise change events and refresh the title. Assigning OwnerForm hooks the form's Load and Closing
 * events, and EndInit registers the file type and then resets to an untitled document.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

/// <summary>
/// Represents a Component that manages opening and writing a file on disk.
/// </summary>
public class FileDocument
 : Component
 , ISupportInitialize
{
    /// <summary>
    /// Raised by TryClose after the discard check; a handler that sets Cancel stops the close,
    /// leaving Modified and FilePath unchanged.
    /// </summary>
    public event EventHandler<System.ComponentModel.CancelEventArgs> Saving;

    /// <summary>
    /// Handlers receive the open read stream, which is disposed as soon as they return, so they
    /// must read everything inside the call.
    /// </summary>
    public event EventHandler<FileStreamEventArgs> FileOpening;

    /// <summary>
    /// Raised after the read stream is closed, so FileStream is null here and only FileName is
    /// usable.
    /// </summary>
    public event EventHandler<FileStreamEventArgs> FileOpened;

    /// <summary>
    /// Handlers write the contents to a stream that File.Create produced, so an existing file has
    /// already been emptied.
    /// </summary>
    public event EventHandler<FileStreamEventArgs> FileSaving;

    public event EventHandler<FileStreamEventArgs> FileSaved;

    public event EventHandler ModifiedChanged;

    public event EventHandler FilePathChanged;

    private string filter;

    private string defaultExtension;

    private string fileTypeName;

    private bool showInTitle = true;

    private bool dirty;

    private string filePath;

    private bool lockWrite;

    private string programName;

    private bool associate;

    private readonly System.Windows.Forms.OpenFileDialog openDlg = new System.Windows.Forms.OpenFileDialog();

    private readonly System.Windows.Forms.SaveFileDialog saveDlg = new System.Windows.Forms.SaveFileDialog();

    private System.Windows.Forms.Form form;

    /// <summary>
    /// Save reuses FilePath unless it is empty; SaveAs and SaveCopy always show the dialog;
    /// SaveCopy leaves FilePath and Modified untouched afterwards.
    /// </summary>
    private enum SaveMode
    {
        Save = 0, SaveAs = 1, SaveCopy = 2
    }

    /// <summary>
    /// ProductName defaults to the application's product name. Adding the component to the
    /// container lets the container dispose it.
    /// </summary>
    public FileDocument(IContainer container) {
        programName = System.Windows.Forms.Application.ProductName;
        if (container != null) {
            container.Add(this);
        }
    }

    [DefaultValue(null)]
    public string FileExtension {
        get {
            return defaultExtension;
        }
        set {
            defaultExtension = value;
            // Null or empty values are stored as given. Otherwise all leading dots are stripped,
            // e.g. "..txt" becomes "txt", so Title and the registry key add exactly one dot.
            if (string.IsNullOrEmpty(defaultExtension))
                return;
            while (defaultExtension.StartsWith(".", StringComparison.Ordinal))
                defaultExtension = defaultExtension.Substring(1);
        }
    }

    [DefaultValue(null)]
    public string FileTypeDescription {
        get {
            return fileTypeName;
        }
        set {
            fileTypeName = value;
        }
    }

    [DefaultValue(null)]
    [System.ComponentModel.Description("e.g \"Text files (*.txt)|*.txt|All files (*.*)|*.*\"")]
    public string FileFilter {
        get {
            return filter;
        }
        set {
            filter = value;
        }
    }

    [DefaultValue(true)]
    public bool AutoUpdateTitle {
        get {
            return showInTitle;
        }
        set {
            showInTitle = value;
        }
    }

    [DefaultValue(false)]
    public bool RegisterFileType {
        get {
            return associate;
        }
        set {
            associate = value;
        }
    }

    [DefaultValue(false)]
    [System.ComponentModel.Browsable(false)]
    public bool Modified {
        get {
            return dirty;
        }
        set {
            // Returns early when the value is unchanged, so ModifiedChanged fires only on a real
            // transition and the "*" in the title is added or removed only then.
            if ((dirty == value))
                return;
            dirty = value;
            var updateEvent = ModifiedChanged;
            if (updateEvent != null) {
                updateEvent(this, EventArgs.Empty);
            }
            UpdateTitle();
        }
    }

    [DefaultValue(null)]
    [System.ComponentModel.Browsable(false)]
    public string FilePath {
        get {
            return filePath;
        }
        set {
            var fileNameChanged = filePath != value;
            if (!fileNameChanged)
                return;
            filePath = value;
            var fileEvent = FilePathChanged;
            if (fileEvent != null) {
                fileEvent(this, EventArgs.Empty);
            }
            UpdateTitle();
        }
    }

    [DefaultValue(null)]
    public string ProductName {
        get {
            return programName;
        }
        set {
            programName = value;
        }
    }

    [DefaultValue(false)]
    public bool ReadOnly {
        get {
            return lockWrite;
        }
        set {
            lockWrite = value;
        }
    }

    [System.ComponentModel.Browsable(false)]
    public System.Windows.Forms.Form OwnerForm {
        get {
            // At design time with no form assigned, falls back to the designer's root form and
            // caches it in the field; no form events are hooked on that path.
            if ((form == null) && DesignMode) {
                var designerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
                if (designerHost == null)
                    return form;
                form = designerHost.RootComponent as System.Windows.Forms.Form;
            }
            return form;
        }
        set {
            if ((form != null)) {
                form.Closing -= OnFormClosing;
            }
            form = value;
            if ((form != null)) {
                // Load refreshes the title once the form is shown; Closing runs the
                // unsaved-changes prompt.
                form.Load += OnFormLoad;
                form.Closing += OnFormClosing;
            }
            UpdateTitle();
        }
    }

    private string Title {
        get {
            // With FileExtension "txt" this gives "Untitled.txt". It is shown in the title and
            // proposed as the file name when a document has no path yet.
            return "Untitled" + (string.IsNullOrEmpty(FileExtension) ? string.Empty : "." + FileExtension);
        }
    }

    private string DisplayPath {
        get {
            // Only the file name part is shown, never the directory.
            var fileName = string.IsNullOrEmpty(filePath) ? Title : filePath;
            return System.IO.Path.GetFileName(fileName);
        }
    }

    public void BeginInit() {
    }

    public void EndInit() {
        // The file type is registered first, then TryClose resets to an untitled state; since
        // Modified starts false, no prompt appears, but Saving handlers still run.
        TryRegisterFileExtension();
        TryClose();
    }

    public bool TryClose() {
        if (!ConfirmDiscard())
            return false;
        var closingEvent = Saving;
        if ((closingEvent != null)) {
            var e = new System.ComponentModel.CancelEventArgs();
            closingEvent(this, e);
            if ((e.Cancel))
                return false;
        }
        Modified = false;
        FilePath = null;
        return true;
    }

    public bool Open() {
        return Open(null);
    }

    public bool Open(string path) {
        if (!ConfirmDiscard())
            return false;
        var askForFileName = string.IsNullOrEmpty(path);
        // The loop body runs at most once, because both branches end in return or break.
        while (askForFileName) {
            openDlg.DefaultExt = FileExtension;
            if (!string.IsNullOrEmpty(FileFilter))
                openDlg.Filter = FileFilter;
            else
                openDlg.Filter = string.Format(CyraVio.Properties.Resources.ResourceText5, programName, FileExtension, FileExtension);
            if (openDlg.ShowDialog(form) == System.Windows.Forms.DialogResult.OK)
                path = openDlg.FileName;
            else
                return false;
            break;
        }
        // An exception from opening the file or from either open handler is reported with its base
        // exception's message, and the method returns false. Modified and FilePath keep their old
        // values.
        try {
            OpenFile(path);
        }
        catch (System.Exception ex) {
            var message = CyraVio.Properties.Resources.ResourceText2 + path + "\n\n" + ex.GetBaseException().Message;
            System.Windows.Forms.MessageBox.Show(form, message, programName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            return false;
        }
        // Reached only after a successful load, so the document is clean and the title shows the
        // new path.
        Modified = false;
        FilePath = path;
        return true;
    }

    public bool Save() {
        return SaveCore(SaveMode.Save);
    }

    public bool SaveAs() {
        return SaveCore(SaveMode.SaveAs);
    }

    public bool SaveCopy() {
        return SaveCore(SaveMode.SaveCopy);
    }

    private bool SaveCore(SaveMode saveMode) {
        var path = FilePath;
        // A dialog is needed for SaveAs, for SaveCopy, or when the document has never been saved.
        if (saveMode == SaveMode.SaveAs || saveMode == SaveMode.SaveCopy || string.IsNullOrEmpty(path)) {
            saveDlg.DefaultExt = FileExtension;
            if (!string.IsNullOrEmpty(FileFilter))
                saveDlg.Filter = FileFilter;
            else
                saveDlg.Filter = string.Format(CyraVio.Properties.Resources.ResourceText5, programName, FileExtension, FileExtension);
            // Prefills the dialog with the current directory and file name, or with Title for an
            // untitled document.
            if (!string.IsNullOrEmpty(path)) {
                saveDlg.InitialDirectory = System.IO.Path.GetDirectoryName(path);
                saveDlg.FileName = System.IO.Path.GetFileName(path);
            }
            else
                saveDlg.FileName = Title;
            if (saveDlg.ShowDialog(form) == System.Windows.Forms.DialogResult.OK)
                path = saveDlg.FileName;
            else
                return false;
        }
        try {
            SaveToFile(path);
        }
        catch (System.Exception ex) {
            var message = CyraVio.Properties.Resources.ResourceText3 + path + "\n\n" + ex.GetBaseException().Message;
            System.Windows.Forms.MessageBox.Show(form, message, programName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            return false;
        }
        // A copy leaves the document bound to its old path and keeps its unsaved-changes flag.
        if ((saveMode != SaveMode.SaveCopy)) {
            Modified = false;
            FilePath = path;
        }
        return true;
    }

    public bool ConfirmDiscard() {
        // Prompts only when there are unsaved changes and ReadOnly is off, so a read-only document
        // is discarded silently. Yes returns the result of Save, so a cancelled or failed save
        // blocks the caller. No allows the discard, and any other answer refuses it.
        if (Modified && !lockWrite) {
            var result = System.Windows.Forms.MessageBox.Show(CyraVio.Properties.Resources.ResourceText10, programName, System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Warning);
            if (result == System.Windows.Forms.DialogResult.Yes)
                return Save();
            if (result == System.Windows.Forms.DialogResult.No)
                return true;
            return false;
        }
        return true;
    }

    public void UpdateTitle() {
        if (showInTitle && (form != null)) {
            // The resource format receives the display name, "*" when modified, and the product
            // name.
            form.Text = string.Format(CyraVio.Properties.Resources.ResourceText1, DisplayPath, (Modified ? "*" : string.Empty), programName);
        }
    }

    private void OpenFile(string path) {
        // File.OpenRead throws for a missing or locked file; Open catches and reports it.
        using (System.IO.Stream stream = System.IO.File.OpenRead(path)) {
            var openFileEvent = FileOpening;
            if ((openFileEvent != null)) {
                openFileEvent(this, new FileStreamEventArgs(path, stream));
            }
        }
        var createFileEvent = FileOpened;
        if ((createFileEvent != null)) {
            createFileEvent(this, new FileStreamEventArgs(path, null));
        }
    }

    private void SaveToFile(string path) {
        // When ReadOnly is set, returns without writing or raising events. SaveCore still counts
        // this as success and, except for SaveCopy, clears Modified and takes the chosen path.
        if ((lockWrite))
            return;
        using (System.IO.Stream stream = System.IO.File.Create(path)) {
            var saveEvent = FileSaving;
            if ((saveEvent != null)) {
                saveEvent(this, new FileStreamEventArgs(path, stream));
            }
        }
        var saveCopyEvent = FileSaved;
        if ((saveCopyEvent != null)) {
            saveCopyEvent(this, new FileStreamEventArgs(path, null));
        }
    }

    private void OnFormLoad(object sender, EventArgs e) {
        UpdateTitle();
    }

    private void OnFormClosing(object sender, System.ComponentModel.CancelEventArgs e) {
        // Runs at most once. If an earlier handler already cancelled the close, the prompt is
        // skipped.
        while (!(e.Cancel)) {
            if (!ConfirmDiscard()) {
                e.Cancel = true;
                break;
            }
            break;
        }
    }

    private void TryRegisterFileExtension() {
        if (!(associate))
            return;
        if (string.IsNullOrEmpty(FileExtension))
            return;
        try {
            // With extension "txt", ".txt" maps to "txtfile", whose shell\open\command launches
            // this executable with the file path quoted as "%1".
            var keyValue = FileExtension + "file";
            // create: HKEY_CLASSES_ROOT\.ext -> <ext>file
            using (Microsoft.Win32.RegistryKey classesKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("." + FileExtension)) {
                classesKey.SetValue(null, keyValue);
            }
            // The description key is written only when FileTypeDescription is set; the extension
            // and command keys are always written.
            if (!string.IsNullOrEmpty(fileTypeName)) {
                // create: HKEY_CLASSES_ROOT\<ext>file -> file type description
                using (Microsoft.Win32.RegistryKey nameKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(keyValue)) {
                    nameKey.SetValue(null, fileTypeName);
                }
            }
            // create: HKEY_CLASSES_ROOT\<ext>file\shell\open\command -> "<executable path>" "%1"
            var commandKeyPath = keyValue + "\\shell\\open\\command";
            using (Microsoft.Win32.RegistryKey commandKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(commandKeyPath)) {
                // Only UnauthorizedAccessException is swallowed, so running without registry
                // rights does not stop EndInit; any other exception propagates.
                commandKey.SetValue(null, "\"" + System.Windows.Forms.Application.ExecutablePath + "\" " + "\"%1\"");
            }
        }
        catch (System.UnauthorizedAccessException) {
        }
    }
}
