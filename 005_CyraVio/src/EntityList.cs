using System;
using System.Collections.Generic;

/// <summary>
/// Holds items in insertion order and hands each one a new ID from a counter that only resets in
/// SetSelectedItem.
/// </summary>
public class EntityList<T>
 where T : IIdentifiable
{
    private readonly List<T> list = new List<T>();

    /// <summary>
    /// -1 means no item is selected.
    /// </summary>
    private int selectedID = -1;

    private int nextAvailableID;
    public List<T> Items {
        get {
            return list;
        }
    }

    /// <summary>Gets or sets the current item ID in the Ordered List.</summary>
    public int CurrentId {
        get {
            return selectedID;
        }
        set {
            selectedID = value;
        }
    }

    /// <summary>Gets or sets the next available ID in the Ordered List.</summary>
    public int NextId {
        get {
            return nextAvailableID;
        }
        set {
            nextAvailableID = value;
        }
    }

    /// <summary>Gets or sets the current item index in the Ordered List.</summary>
    public int CurrentIndex {
        get {
            // Returns -1 when no item has the selected ID.
            return list.FindIndex(IdEqualsSelectedIdPredicate);
        }
        set {
            // Throws ArgumentOutOfRangeException for an index outside the list.
            selectedID = list[value].ID;
        }
    }

    /// <summary>Gets the current item in the Ordered List.</summary> 
    public T Current {
        get {
            // Returns default(T) when no item matches, including when the selection is -1.
            return FindWithId(selectedID);
        }
    }

    /// <summary>Gets the item at the specified index in the Ordered List.</summary>
    public T this[int index] {
        get {
            return list[index];
        }
    }

    /// <summary>Retrieves the item with the specified id in the ordered list.</summary>
    /// <param name="id">The id of the item to retrieve.</param>
    /// <returns>The item with the specified id in the ordered list.</returns>
    public T FindWithId(int id) {
        return list.Find(delegate(T item) {
                           return item.ID == id;
                       });
    }

    /// <summary>Retrieves the index of the item with the specified id in the ordered list.</summary>
    /// <param name="id">The id of the item to retrieve.</param>
    /// <returns>The index to item with the specified id in the ordered list.</returns>
    public int GetIndexOfItemWithId(int id) {
        return list.FindIndex(delegate(T item) {
                                return item.ID == id;
                            });
    }

    /// <summary>Sets the specified item as the current item, or clears the current item if <paramref name="item"/> is null.</summary>
    /// <param name="item">The item to set as currently selected.</param>
    public void SetSelectedItem(T item) {
        // Clears the list and restarts IDs at zero, so the only item added gets ID 0, matching
        // selectedID.
        nextAvailableID = 0;
        list.Clear();
        if ((item == null)) {
            selectedID = -1;
            return;
        }
        selectedID = 0;
        AddToList(item);
    }

    /// <summary>Adds the specified item to the bottom of the ordered list.</summary>
    /// <param name="newItem">The item to add to the ordered list.</param>
    /// <returns>The ID of the item newly added to the ordered list.</returns>
    public int AddToList(T newItem) {  // NOTE: We do NOT sort after adding a new item.
        // Any ID already on the item is overwritten; IDs stay unique because the counter never
        // reuses a value.
        newItem.ID = nextAvailableID;
        list.Add(newItem);
        nextAvailableID++;
        // Returns the ID just assigned; after three adds to an empty list this is 2.
        return (nextAvailableID - 1);
    }

    /// <summary>Inserts the specified item into the ordered list at the specified index.</summary>
    /// <param name="index">The index in the ordered list at which to insert the specified item.</param>
    /// <param name="newItem">The item to insert into the ordered list at the specified index.</param>
    /// <returns>The ID of the item newly added to the ordered list.</returns>
    public int AddToListAtIndex(int index, T newItem) {// NOTE: We do NOT sort after adding a new item.
        newItem.ID = nextAvailableID;
        list.Insert(index, newItem);
        nextAvailableID++;
        return (nextAvailableID - 1);
    }

    /// <summary>Removes the item at the specified index from the ordered list.</summary>
    /// <param name="index">The index of the item to remove from the ordered list.</param>
    /// <returns>true if an item at the specified index existed to remove; otherwise, false.</returns>
    public bool RemoveFromListAtIndex(int index) {
        // Throws for a bad index instead of returning false, so this method only ever returns
        // true.
        var selectedIndex = this[index];
        var removedID = selectedIndex.ID;
        list.RemoveAt(index);
        if ((removedID != selectedID))
            return true;
        // When the selected item is removed, selection moves to the item that took its index, or
        // the previous one if it was last, or -1 when the list is empty. Removing index 2 of 3
        // selects the new index 1.
        selectedID = (list.Count > 0 && index != list.Count) ? this[index].ID
         : list.Count > 0 ? this[index - 1].ID : -1;
        return true;
    }

    /// <summary>Swaps the items at the specified indices in the ordered list.</summary>
    /// <param name="indexA">The index of the first item to swap.</param>
    /// <param name="indexB">The index of the second item to swap.</param>
    public void Swap(int indexA, int indexB) {
        // IDs travel with the items, so the selection follows its item to the new index.
        var swapTemp = list[indexA];
        list[indexA] = list[indexB];
        list[indexB] = swapTemp;
    }

    private bool IdEqualsSelectedIdPredicate(T item) {
        return item.ID == selectedID;
    }
}
