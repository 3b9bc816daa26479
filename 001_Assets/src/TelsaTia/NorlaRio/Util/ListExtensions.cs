using System.Collections.Generic;

namespace TelsaTia.NorlaRio.Util
{
	public static class ListExtensions
	{
		/// <summary>
		/// Puts the items of the list in a random order, in place.
		/// </summary>
		public static void ShuffleList<T>(this List<T> _list)
		{
			for (int i = 0; i < _list.Count - 1; i++)
			{
				int randomIndex = UnityEngine.Random.Range(i, _list.Count);
				T item = _list[i];
				_list[i] = _list[randomIndex];
				_list[randomIndex] = item;
			}
		}
	}
}
