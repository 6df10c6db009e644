/*
 * Bundles an ItemDefinition array with one ItemRange; the array reference is shared with the
 * caller, not copied.
 */
using System;

public class ItemSet
{
	readonly ItemDefinition[] agHead;

	readonly ItemRange disp;

	public ItemSet(ItemDefinition[] head, ItemRange disp)
	{
		this.agHead = head;
		this.disp = disp;
	}

	internal ItemDefinition[] Items
	{
		get
		{
			return agHead; 
		}
	}

	internal ItemRange Range
	{
		get
		{
			return disp; 
		}
	}
}
