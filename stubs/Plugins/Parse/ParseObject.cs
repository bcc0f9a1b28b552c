// Stand-in for the Parse SDK's ParseObject and ParseException: saves go to an in-process store shared by the whole process.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Parse
{
	public class ParseException : Exception
	{
		public enum ErrorCode { ObjectNotFound = 101 }
		public ParseException(ErrorCode code, string message) : base(message) { }
	}

	public class ParseObject
	{
		static readonly Dictionary<string, List<ParseObject>> store = new Dictionary<string, List<ParseObject>>();
		static int lastId;

		readonly Dictionary<string, object> data = new Dictionary<string, object>();

		public ParseObject(string className) { ClassName = className; }

		public string ClassName { get; private set; }
		public string ObjectId { get; private set; }

		public object this[string key] { get { return data[key]; } set { data[key] = value; } }
		public bool ContainsKey(string key) { return data.ContainsKey(key); }

		public T Get<T>(string key)
		{
			object v = data[key];
			if (v is T) return (T)v;
			return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
		}

		public Task SaveAsync()
		{
			lock (store)
			{
				if (ObjectId == null) ObjectId = (++lastId).ToString("D10");
				List<ParseObject> table;
				if (!store.TryGetValue(ClassName, out table)) store[ClassName] = table = new List<ParseObject>();
				int i = table.FindIndex(o => o.ObjectId == ObjectId);
				if (i >= 0) table[i] = Copy(); else table.Add(Copy());
			}
			return new Task(null);
		}

		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }

		internal static List<ParseObject> Find(string className, Func<ParseObject, bool> match, int limit)
		{
			var found = new List<ParseObject>();
			lock (store)
			{
				List<ParseObject> table;
				if (store.TryGetValue(className, out table))
					foreach (ParseObject o in table)
						if (found.Count < limit && match(o)) found.Add(o.Copy());
			}
			return found;
		}

		ParseObject Copy()
		{
			var c = new ParseObject(ClassName) { ObjectId = ObjectId };
			foreach (var kv in data) c.data[kv.Key] = kv.Value;
			return c;
		}
	}
}
