/*
 * A growable list of ints backed by an array that starts with 16 slots and doubles when full. Add
 * returns the index of the new element, and ToArray copies out only the first Count elements.
 */
using System;

/// <summary>
/// 整数値を格納する可変長リストです。
/// </summary>
internal class IntList
{
    /// <summary>要素を格納する配列です。</summary>
    private int[] items;

    /// <summary>格納されている要素数です。</summary>
    private int count;

    /// <summary>
    /// 格納されている要素数を取得します。
    /// </summary>
    public int Count
    {
        get
        {
            return count;
        }
    }

    /// <summary>
    /// 指定位置の要素を取得します。
    /// </summary>
    public int this[int index]
    {
        get
        {
            return items[index];
        }
    }

    /// <summary>
    /// 新しいインスタンスを作成します。
    /// </summary>
    public IntList()
    {
        items = new int[16];
    }

    /// <summary>
    /// 要素を追加し、その位置を返します。
    /// </summary>
    public int Add(int value)
    {
        // Example: the 17th Add finds count 16 equal to the array length and moves the items into
        // 32 slots.
        if (count == items.Length)
        {
            int[] grown = new int[count * 2];
            Array.Copy(items, 0, grown, 0, count);
            items = grown;
        }
        items[count] = value;
        return count++;
    }

    /// <summary>
    /// 格納されている要素を配列で返します。
    /// </summary>
    public int[] ToArray()
    {
        int[] result = new int[count];
        Array.Copy(items, 0, result, 0, count);
        return result;
    }
}
