// Stand-in for the Parse SDK's ParseQuery<T>: constraints matched against the in-process store.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		// The server answers at most 100 objects when the query sets no limit.
		const int DefaultLimit = 100;
		readonly string className;
		readonly List<Func<ParseObject, bool>> constraints;

		public ParseQuery(string className) : this(className, new List<Func<ParseObject, bool>>()) { }
		ParseQuery(string className, List<Func<ParseObject, bool>> constraints) { this.className = className; this.constraints = constraints; }

		ParseQuery<T> With(Func<ParseObject, bool> c) { return new ParseQuery<T>(className, new List<Func<ParseObject, bool>>(constraints) { c }); }

		public ParseQuery<T> WhereEqualTo(string key, object value) { return With(o => o.ContainsKey(key) && Same(o[key], value)); }

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			List<TIn> list = values.ToList();
			return With(o => o.ContainsKey(key) && list.Any(v => Same(o[key], v)));
		}

		/// <summary>
		/// The query runs to the end before FindAsync returns, on the caller's thread; the SDK's
		/// query runs in the background and finishes only when the server answers.
		/// </summary>
		public Task<IEnumerable<T>> FindAsync() { return Task.Run(() => (IEnumerable<T>)Matches(DefaultLimit)); }

		public Task<T> FirstAsync()
		{
			return Task.Run(() =>
			{
				List<T> found = Matches(1);
				if (found.Count == 0) throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No results matched the query.");
				return found[0];
			});
		}

		List<T> Matches(int limit) { return ParseObject.Find(className, o => constraints.All(c => c(o)), limit).Cast<T>().ToList(); }

		static bool Same(object a, object b)
		{
			if (a == null || b == null) return a == null && b == null;
			if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a) == Convert.ToDouble(b);
			return a.Equals(b);
		}

		static bool IsNumber(object o) { return o is sbyte || o is byte || o is short || o is ushort || o is int || o is uint || o is long || o is ulong || o is float || o is double || o is decimal; }
	}
}
