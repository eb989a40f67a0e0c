using System.Collections;

/// <summary>
/// Support members that the connector SDK calls.
/// </summary>
public class SupportClass
{
	/// <summary> Grows the list with nulls up to the given size.</summary>
	public static void SetSize(ArrayList list, int size)
	{
		// Only grows the list; a list already at or above size is left unchanged.
		while (list.Count < size)
			list.Add(null);
	}
}
