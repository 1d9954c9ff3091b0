/*
 * Growable int list: Add appends, doubling the 16-slot array when full, and ToArray copies out
 * only the first Count items.
 */
using System;

internal class IntBuffer
{
	private int[] items = new int[16];

	private int count;

	public int Count => count;

	public int this[int index] => items[index];

	public int Add(int x)
	{
		if (count == items.Length)
		{
			int[] array = new int[count * 2];
			Array.Copy(items, 0, array, 0, count);
			items = array;
		}
		items[count] = x;
		// Returns the slot just written, so the first Add yields 0.
		return count++;
	}

	public int[] ToArray()
	{
		int[] array = new int[count];
		Array.Copy(items, 0, array, 0, count);
		return array;
	}
}
