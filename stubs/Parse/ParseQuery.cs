// Replacement for the Parse SDK: an immutable query over the local store (ParseStore); each builder call returns a new query.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		private static readonly IComparer<object> ms_comparer = Comparer<object>.Create(Compare);

		private readonly string m_className;
		private List<Func<Dictionary<string, object>, bool>> m_filters = new List<Func<Dictionary<string, object>, bool>>();
		/// <summary>Sort keys in order; the bool is true for descending.</summary>
		private List<KeyValuePair<string, bool>> m_orders = new List<KeyValuePair<string, bool>>();
		private int m_skip = 0;
		/// <summary>
		/// -1 stands for no limit, so a query without Limit returns every match; the Parse server
		/// returns at most 100 results when a query sets no limit.
		/// </summary>
		private int m_limit = -1;

		public ParseQuery() : this(ParseObject.GetClassName(typeof(T)))
		{
		}

		internal ParseQuery(string className)
		{
			m_className = className;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			return Where(key, v => Compare(v, value) == 0);
		}

		public ParseQuery<T> WhereNotEqualTo(string key, object value)
		{
			return Where(key, v => Compare(v, value) != 0);
		}

		public ParseQuery<T> WhereGreaterThan(string key, object value)
		{
			return Where(key, v => v != null && Compare(v, value) > 0);
		}

		public ParseQuery<T> WhereLessThan(string key, object value)
		{
			return Where(key, v => v != null && Compare(v, value) < 0);
		}

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			List<object> list = values.Cast<object>().ToList();
			return Where(key, v => list.Any(x => Compare(v, x) == 0));
		}

		/// <summary>Replaces any earlier ordering.</summary>
		public ParseQuery<T> OrderByDescending(string key)
		{
			ParseQuery<T> query = Copy();
			query.m_orders = new List<KeyValuePair<string, bool>> { new KeyValuePair<string, bool>(key, true) };
			return query;
		}

		public ParseQuery<T> ThenBy(string key)
		{
			ParseQuery<T> query = Copy();
			query.m_orders = new List<KeyValuePair<string, bool>>(m_orders) { new KeyValuePair<string, bool>(key, false) };
			return query;
		}

		public ParseQuery<T> Limit(int count)
		{
			ParseQuery<T> query = Copy();
			query.m_limit = count;
			return query;
		}

		public ParseQuery<T> Skip(int count)
		{
			ParseQuery<T> query = Copy();
			query.m_skip = count;
			return query;
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			// The task has already finished when it is returned, because the rows are read at
			// once; the SDK's queries wait on the network.
			return Task.FromResult<IEnumerable<T>>(Run());
		}

		/// <summary>Faults with ObjectNotFound when nothing matches.</summary>
		public Task<T> FirstAsync()
		{
			T first = Limit(1).Run().FirstOrDefault();
			return first != null ? Task.FromResult(first)
				: Task.FromException<T>(new ParseException(ParseException.ErrorCode.ObjectNotFound, "No results matched the query."));
		}

		/// <summary>Counts all matches, whatever Skip and Limit say.</summary>
		public Task<int> CountAsync()
		{
			return Task.FromResult(Matches().Count());
		}

		private IEnumerable<Dictionary<string, object>> Matches()
		{
			return ParseStore.Rows(m_className).Where(row => m_filters.All(f => f(row)));
		}

		private List<T> Run()
		{
			IOrderedEnumerable<Dictionary<string, object>> sorted = Matches().OrderBy(row => 0);
			foreach (var order in m_orders)
			{
				sorted = order.Value ? sorted.ThenByDescending(row => Get(row, order.Key), ms_comparer)
					: sorted.ThenBy(row => Get(row, order.Key), ms_comparer);
			}
			IEnumerable<Dictionary<string, object>> rows = sorted.Skip(m_skip);
			if (m_limit >= 0)
			{
				rows = rows.Take(m_limit);
			}
			return rows.Select(row => ParseObject.FromRow<T>(m_className, row)).ToList();
		}

		private ParseQuery<T> Where(string key, Func<object, bool> test)
		{
			ParseQuery<T> query = Copy();
			query.m_filters = new List<Func<Dictionary<string, object>, bool>>(m_filters) { row => test(Get(row, key)) };
			return query;
		}

		private ParseQuery<T> Copy()
		{
			return (ParseQuery<T>)MemberwiseClone();
		}

		private static object Get(Dictionary<string, object> row, string key)
		{
			object value;
			return row.TryGetValue(key, out value) ? value : null;
		}

		/// <summary>Missing values come first; strings compare ordinally, numbers and bools by value.</summary>
		private static int Compare(object a, object b)
		{
			if (a == null || b == null)
			{
				return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			}
			if (a is string || b is string)
			{
				return string.CompareOrdinal(a.ToString(), b.ToString());
			}
			return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
		}
	}
}
