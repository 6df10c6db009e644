using System;

/// <summary>Provides the filename and data stream of a file being accessed for store and load.</summary>
/// <seealso cref="FileDocument"/>
public class FileStreamEventArgs
 : EventArgs
{
    private readonly string fileName;

    private readonly System.IO.Stream data;

    /// <summary>
    /// data is null for the FileOpened and FileSaved events, after the file has been closed.
    /// </summary>
    public FileStreamEventArgs(string fileName, System.IO.Stream data) {
        this.fileName = fileName;
        this.data = data;
    }

    /// <summary>Gets the complete file path of the file being accessed.</summary>
    public string FileName {
        get {
            return fileName;
        }
    }

    /// <summary>Gets the input or output <see cref="System.IO.Stream"/> of the file being accessed.</summary>
    public System.IO.Stream FileStream {
        get {
            return data;
        }
    }
}
