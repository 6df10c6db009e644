using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// A collection of documents stored in a binary file.
/// </summary>
public class RecordCollection : IList<Document4>
{
    /// <summary>
    /// All list operations delegate to this list, so ordering, duplicates and null entries follow
    /// List&lt;T&gt; rules.
    /// </summary>
    private readonly List<Document4> _coll = new List<Document4>();
    /// <summary>
    /// Get a System.Collections.Generic.IEnumerator that iterates through
    /// the collection.
    /// </summary>
    /// <returns>A System.Collections.Generic.IEnumerator that iterates through the collection.</returns>
    public IEnumerator<Document4> GetEnumerator()
    {
        return _coll.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Get or set a document at a specified index.
    /// </summary>
    /// <returns>A document.</returns>
    public Document4 this[int index]
    {
        get
        {
            return _coll[index];
        }
        set
        {
            _coll[index] = value;
        }
    }

    /// <summary>
    /// Add a document to the collection.
    /// </summary>
    /// <param name="item">A document.</param>
    public void Add(Document4 item)
    {
        _coll.Add(item);
    }

    /// <summary>
    /// Clear the collection.
    /// </summary>
    public void Clear()
    {
        _coll.Clear();
    }

    /// <summary>
    /// Determine whether the collection contains a specific element.
    /// </summary>
    /// <param name="item">A Document4.</param>
    /// <returns>Returns true if the collection contains the element.</returns>
    public bool Contains(Document4 item)
    {
        return _coll.Contains(item);
    }

    /// <summary>
    /// Copy the collection to an array starting at the specified index.
    /// </summary>
    /// <param name="array">An array of Document4s.</param>
    /// <param name="arrayIndex">The first array index to use.</param>
    public void CopyTo(Document4[] array, int arrayIndex)
    {
        _coll.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// The number of Document4s in the collection.
    /// </summary>
    public int Count
    {
        get
        {
            return _coll.Count;
        }
    }

    /// <summary>
    /// Determine whether the collection is readonly.
    /// </summary>
    public bool IsReadOnly
    {
        get
        {
            // Always writable; the collection applies no limits of its own.
            return false;
        }
    }

    /// <summary>
    /// Determine the index of a specific element in the collection.
    /// </summary>
    /// <param name="item">A Document4.</param>
    /// <returns>The index, or -1 if not found.</returns>
    public int IndexOf(Document4 item)
    {
        return _coll.IndexOf(item);
    }

    /// <summary>
    /// Insert a Document4 to the collection at a specified index.
    /// </summary>
    /// <param name="index">An index.</param>
    /// <param name="item">A Document4.</param>
    public void Insert(int index, Document4 item)
    {
        _coll.Insert(index, item);
    }

    /// <summary>
    /// Remove a Document4 from the collection.
    /// </summary>
    /// <param name="item">A Document4.</param>
    public bool Remove(Document4 item)
    {
        return _coll.Remove(item);
    }

    /// <summary>
    /// Remove a Document4 from the collection at a specified index.
    /// </summary>
    /// <param name="index">An index.</param>
    public void RemoveAt(int index)
    {
        _coll.RemoveAt(index);
    }

    /// <summary>
    /// Open a collection from a file.
    /// </summary>
    /// <param name="filename">The name of the file to open.</param>
    /// <param name="progress">The progress reporter to use.</param>
    /// <returns>The loaded collection, or an empty one if the file does not exist.</returns>
    public static RecordCollection Load(string filename, ProgressReporter progress)
    {
        // A missing file is not an error; callers get an empty, usable collection rather than
        // null.
        if (!File.Exists(filename))
        {
            return new RecordCollection();
        }
        // The reader is built with leaveOpen, so the outer using is what closes the file; both are
        // disposed once ReadDocuments returns, so it must finish reading before returning.
        using (Stream fsStream = File.OpenRead(filename))
        using (BinaryReader reader = new BinaryReader(fsStream, Encoding.UTF8, true))
        {
            // Strings are read as UTF-8 to match the encoding Save writes with.
            return MapDeserializer.ReadDocuments(reader, progress);
        }
    }

    /// <summary>
    /// Save a RecordCollection to a file.
    /// </summary>
    /// <param name="filename">The name of the file to write.</param>
    /// <param name="progress">The progress reporter to use.</param>
    public void Save(string filename, ProgressReporter progress)
    {
        // File.Create truncates an existing file, so a failure partway through writing leaves a
        // partial file rather than the previous contents.
        using (Stream fsStream = File.Create(filename))
        using (BinaryWriter writer = new BinaryWriter(fsStream, Encoding.UTF8, true))
        {
            // Writes the documents in list order with UTF-8 strings; the writer is flushed and the
            // stream closed when both using blocks end.
            BinaryDocumentWriter.WriteDocuments(writer, this, progress);
        }
    }
}
