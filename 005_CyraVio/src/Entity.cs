/// <summary>
/// Abstract base that gives every shape-list item three independent flags, selected, hovered and
/// locked, each stored and returned without checks.
/// </summary>
public abstract class Entity
{
    private bool isSelected;
    private bool isHovered;
    private bool isLocked;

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

    public bool IsHovered
	{
		get
		{
			return isHovered;
		}
		set
		{
			isHovered = value;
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
}
