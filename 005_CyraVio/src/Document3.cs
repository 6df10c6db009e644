/*
 * Holds a document's title, author and an ordered list of Shape pages, and reads or writes the
 * whole document in a binary format through CrossSectionFile. Load and Save open the file and wrap
 * it in a UTF-8 BinaryReader or BinaryWriter. They then hand off to Read or Write, which pass the
 * stream and the progress reporter to CrossSectionFile.ReadProject or WriteProject.
 */
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CyraVio;

#region --- パス設定 ---

/// <summary>パス設定</summary>
public class	Document3
{
	#region --- Data ---
	private readonly		List<Shape>	pages	=	new List<Shape>();

	private					string	title	=	string.Empty;
	private					string	author	=	string.Empty;
	#endregion

	#region --- Public Properties ---
	public string	Title
	{	get{ return this.title; }
		set{ this.title	=	value; }
	}
	public string	Author
	{	get{ return this.author; }
		set{ this.author	=	value; }
	}

	/// <summary>
	/// Returns a read-only wrapper, so pages change only through ClearPages, AddPage and
	/// InsertPage.
	/// </summary>
	public ReadOnlyCollection<Shape>	Pages
	{	get { return this.pages.AsReadOnly(); 	}
	}
	#endregion

	#region --- IO ---
	/// <summary>file read</summary>
	public static Document3	Load(string file, ProgressReporter progress)
	{
		// A missing file gives a new empty document instead of an exception.
		if(!System.IO.File.Exists(file))	return new Document3();

		using (Stream stream = File.OpenRead(file))
		{	using (BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.UTF8, true))
			{	return	Document3.Read(reader,progress);
			}
		}
	}
	/// <summary>file read</summary>
	public static Document3	Read(System.IO.BinaryReader reader, ProgressReporter progress)
	{
		return	CrossSectionFile.ReadProject(reader, progress);
	}
	#endregion

	#region --- Path ---
	public void	ClearPages()
	{
		this.pages.Clear();
		return;
	}
	/// <summary>
	/// Returns the index the page landed at, which is the count before adding; with three pages
	/// already present it returns 3.
	/// </summary>
	public int	AddPage(Shape path)
	{
		int	iRet	=	this.pages.Count;
		this.pages.Add( path );
		return(iRet);
	}
	public int	InsertPage(int index, Shape path)
	{
		// Returns the index passed in; List.Insert throws if it is negative or greater than the
		// count.
		this.pages.Insert(index,path);
		return(index);
	}
	#endregion

	#region --- 出力 ---
	/// <summary>file write</summary>
	public void	Save(string file, ProgressReporter progress)
	{
		// File.Create replaces any existing file at this path.
		using (Stream stream = File.Create(file))
		{	using (BinaryWriter writer = new BinaryWriter(stream, System.Text.Encoding.UTF8, true))
			{	this.Write(writer, progress);
			}
		}
	}
	/// <summary>file write</summary>
	public void	Write(System.IO.BinaryWriter writer, ProgressReporter progress)
	{
		CrossSectionFile.WriteProject(writer, this, progress);
	}
	#endregion

	#region --- Text ---
	/// <summary>文字列取得</summary>
	public override string	ToString()
	{
		return	Formatter.Format(this);
	}
	#endregion
}
#endregion
