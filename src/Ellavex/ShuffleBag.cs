using System.Collections.Generic;

namespace Ellavex
{
	/// <summary>
	/// Draws items at random without repeats until every item has come out, then starts over.
	/// </summary>
	public class ShuffleBag<T>
	{
		private List<T> items = new List<T>();
		private int cursor = -1;

		public int Count {
			get { return items.Count; }
		}

		public void Clear()
		{
			items.Clear();
			cursor = -1;
		}

		public void AddRange(IEnumerable<T> range)
		{
			items.AddRange(range);
			cursor = items.Count - 1;
		}

		public T Next()
		{
			if (items.Count == 0) return default(T);
			if (cursor < 0) cursor = items.Count - 1;
			int pick = UnityEngine.Random.Range(0, cursor + 1);
			T item = items[pick];
			items[pick] = items[cursor];
			items[cursor] = item;
			cursor--;
			return item;
		}
	}
}
