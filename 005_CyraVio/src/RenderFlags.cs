/*
 * Holds three one-byte visibility, selection and lock flags plus view flags, packed without
 * padding for marshalling.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class RenderFlags
{
	/// <summary>
	/// I1 marshals each bool as a single byte instead of the default four-byte form.
	/// </summary>
	[MarshalAs(UnmanagedType.I1)]
	bool isVisible;

	[MarshalAs(UnmanagedType.I1)]
	bool isSelected;

	[MarshalAs(UnmanagedType.I1)]
	bool isLocked;

	readonly ViewFlags2 viewFlags;

	/// <summary>
	/// The parameterless form gives visible, not selected, locked and all views, whereas Default
	/// below sets selected to true.
	/// </summary>
	public RenderFlags()
		: this(true, false, true, ViewFlags2.All)
	{
	}

	public RenderFlags(ViewFlags2 viewFlags)
		: this(true, true, true, viewFlags)
	{
	}

	public RenderFlags(bool isVisible, bool isSelected, bool isLocked, ViewFlags2 viewFlags)
	{
		this.isVisible = isVisible;
		this.isSelected = isSelected;
		this.isLocked = isLocked;
		this.viewFlags = viewFlags;
	}

	/// <summary>
	/// Copies all four values; a null argument throws.
	/// </summary>
	public RenderFlags(RenderFlags other)
	{
		this.isVisible = other.isVisible;
		this.isSelected = other.isSelected;
		this.isLocked = other.isLocked;
		this.viewFlags = other.viewFlags;
	}

	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}

	public bool IsSelected
	{
		get
		{
			return isSelected;
		}
		set
		{
			isSelected = value;
		}
	}

	public bool IsLocked
	{
		get
		{
			return isLocked;
		}
		set
		{
			isLocked = value;
		}
	}

	/// <summary>
	/// All three flags are true with ViewFlags2.All, the same values the one-argument constructor
	/// gives for ViewFlags2.All.
	/// </summary>
	public static readonly RenderFlags Default = new RenderFlags(true, true, true, ViewFlags2.All);
}
