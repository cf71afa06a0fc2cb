/*
 * Gives every IList a random reordering; all draws come from one static Random.
 */
using System.Collections.Generic;

public static class listExtensions
{
	private static System.Random m_random = new System.Random();

	// shuffles the list in place (Fisher-Yates)
	public static void Shuffle<T>(this IList<T> aList)
	{
		for (int i = aList.Count - 1; i > 0; i--)
		{
			// j runs from 0 to i inclusive, so an element may stay where it is.
			int j = m_random.Next(i + 1);
			T tmp = aList[i];
			aList[i] = aList[j];
			aList[j] = tmp;
		}
	}
}
