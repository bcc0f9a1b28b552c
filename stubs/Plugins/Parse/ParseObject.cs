// Stand-in for the Parse SDK's ParseObject and ParseException: saves go to a store in memory, or to the JSON file that PARSE_STORE names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Parse
{
	public class ParseException : Exception
	{
		public enum ErrorCode { ObjectNotFound = 101 }
		public ParseException(ErrorCode code, string message) : base(message) { }
	}

	public class ParseObject
	{
		static readonly object gate = new object();
		static Dictionary<string, List<ParseObject>> store;
		static string file;
		static int lastId;

		static ParseObject() { Engine.Resetting += () => store = null; }

		// Each start of the player reads the store on first use: the file PARSE_STORE names (class name -> objects
		// of "objectId" and the fields), else an empty store in memory.
		static Dictionary<string, List<ParseObject>> Store
		{
			get
			{
				if (store != null) return store;
				store = new Dictionary<string, List<ParseObject>>();
				file = Environment.GetEnvironmentVariable("PARSE_STORE");
				if (!string.IsNullOrEmpty(file) && File.Exists(file))
					foreach (var table in JsonSerializer.Deserialize<Dictionary<string, List<Dictionary<string, JsonElement>>>>(File.ReadAllText(file)))
						store[table.Key] = table.Value.Select(fields => Read(table.Key, fields)).ToList();
				lastId = store.Values.Sum(t => t.Count);
				return store;
			}
		}

		static ParseObject Read(string className, Dictionary<string, JsonElement> fields)
		{
			var o = new ParseObject(className);
			foreach (var kv in fields)
				if (kv.Key == "objectId") o.ObjectId = kv.Value.GetString();
				else o.data[kv.Key] = kv.Value.ValueKind == JsonValueKind.Number ? (object)kv.Value.GetDouble() : kv.Value.GetString();
			return o;
		}

		// Rewrites the whole file, when there is one, on each save.
		static void Write()
		{
			if (string.IsNullOrEmpty(file)) return;
			var tables = store.ToDictionary(t => t.Key, t => t.Value.Select(o => new Dictionary<string, object>(o.data) { { "objectId", o.ObjectId } }));
			File.WriteAllText(file, JsonSerializer.Serialize(tables));
		}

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
			lock (gate)
			{
				List<ParseObject> table;
				if (!Store.TryGetValue(ClassName, out table)) store[ClassName] = table = new List<ParseObject>();
				// New ids count up from the number of objects loaded and are padded to ten digits,
				// so a store read with 2 objects gives the next new object "0000000003"; Parse's
				// server instead gives random ten-character ids.
				if (ObjectId == null) ObjectId = (++lastId).ToString("D10");
				int i = table.FindIndex(o => o.ObjectId == ObjectId);
				if (i >= 0) table[i] = Copy(); else table.Add(Copy());
				Write();
			}
			// The save is finished before this returns, so the task handed back is already done
			// and not faulted; the SDK's SaveAsync finishes later, when the server answers.
			return new Task(null);
		}

		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }

		internal static List<ParseObject> Find(string className, Func<ParseObject, bool> match, int limit)
		{
			var found = new List<ParseObject>();
			lock (gate)
			{
				List<ParseObject> table;
				if (Store.TryGetValue(className, out table))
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
