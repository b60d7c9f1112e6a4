using System.Collections.Generic;

public static class ListExtension
{
	/// <summary>
	/// The first index whose item is not ordered before value, in a list sorted by comparer; Count when there is none.
	/// </summary>
	public static int LowerBound<T>(this List<T> _list, T _value, IComparer<T> _comparer)
	{
		int first = 0;
		int last = _list.Count;
		while (first < last)
		{
			int middle = (first + last) / 2;
			if (_comparer.Compare(_list[middle], _value) < 0) {
				first = middle + 1;
			} else {
				last = middle;
			}
		}
		return first;
	}
}
