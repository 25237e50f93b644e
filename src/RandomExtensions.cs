using System.Collections.Generic;

public static class RandomExtensions
{
	/// <summary>
	/// Returns a random element; an empty list throws.
	/// </summary>
	public static T PickRandom<T>(this IList<T> list)
	{
		return list[UnityEngine.Random.Range(0, list.Count)];
	}
}
