/*
 * Keeps a most-recent-first list of file paths capped at MaxCount entries. It is stored in a
 * SettingsStore as a length key plus one numbered key per entry.
 */
using System;
using System.Collections.Generic;

#region --- File Path History ---

/// <summary>ファイル履歴</summary>
public class RecentList
{
	private readonly List<string>	items	=	new List<string>();
	private int	maxCount	=	30;

	public System.Collections.Generic.ICollection<string> Items
	{	get{ return(this.items.AsReadOnly()); }
	}
	public int MaxCount
	{	get { return this.maxCount; }
		set { if(value<=0 || 999<value)	throw new ArgumentException("Must be [1..999]");this.maxCount	=	value;}
	}

	public void Add(string path)	// add path
	{
		// Removing the first existing copy moves a repeated path to the front instead of listing
		// it twice; entries beyond MaxCount are then dropped from the end.
		this.Remove(path);
		this.items.Insert(0, path);
		while(this.items.Count>MaxCount)	this.items.RemoveAt( this.items.Count-1 );
	}
	public void Remove(string path)	// remove path
	{
		this.items.Remove(path);
	}
	public void RemoveAt(int index)	// remove index
	{
		if(index<0 || this.items.Count<=index)	throw new ArgumentException("Out of Range");
		this.items.RemoveAt(index);
	}

	/// <summary>設定から読み込み</summary>
	public void Load(SettingsStore settings, string name)
	{
		// Keys are name+"Len" and name plus a three-digit index from 001, e.g. "Recent001" for
		// name "Recent"; entries are appended as read, and MaxCount is not applied here.
		int	len	=	settings.GetInt(name+"Len",0);
		for(int i=1; i<=len; ++i)
		{	this.items.Add( settings.GetString(name + i.ToString("000"),string.Empty) );
		}
	}

	/// <summary>設定に書き込み</summary>
	public void Save(SettingsStore settings, string name)
	{
		// Keys up to the previously stored length are removed first, so saving a shorter list
		// leaves no stale numbered entries behind.
		int	len	=	settings.GetInt(name+"Len",0);
		for(int i=1; i<=len; ++i)	settings.Remove(name + i.ToString("000"));
		settings.SetValue(name+"Len", this.items.Count);
		for(int i=1; i<=this.items.Count; ++i)
		{	settings.SetValue(name + i.ToString("000"), this.items[i-1] );
		}
	}
}
#endregion
