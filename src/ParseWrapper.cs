/*
 * Stores and fetches per-player progress and game performance records in the Parse Friends and
 * GamePerformances classes, keyed by the fbid field. Queries run as Parse tasks, and most
 * continuations put the result and its callback into one of two static queues. Update hands one
 * entry from each queue to its callback per frame, so callbacks run in the Unity frame loop rather
 * than inside the task continuation. QueryGamePerformances_Method1 is the exception and calls back
 * directly. The report methods update or create one row per fbid and give no completion signal.
 */
using UnityEngine;
using System.Collections.Generic;
using Parse;
using System;
using System.Linq;

public class ParseWrapper : MonoBehaviour {
	/// <summary>
	/// Batch size for QueryProgress_Method2, which splits the id list into queries of at most this
	/// many ids.
	/// </summary>
	private const int queryLength = 100;
	private static List<InnerData> innerData = new List<InnerData>();
	private static List<InnerDataGamePerformance> innerDataGamePerformance = new List<InnerDataGamePerformance>();
	#region Method1-3

	public static void ReportPogress(FacebookData data) {
		if(DebugBox.Instance != null) {
			DebugBox.Instance.Message = "\nReportPogress";
			string debug = string.Format("stage: {0}, world: {1}, level: {2}, xp: {3}, lives: {4}", 
				data.stage, data.world, data.level, data.currentXp, data.lives);
			DebugBox.Instance.Message += "\n" + debug;
			Debug.Log(debug);
		}
		var dataQuery = ParseObject.GetQuery("Friends")
			.WhereEqualTo("fbid", data.id);

		// A faulted lookup is treated as no existing row, so a new Friends object is created.
		// Every field is then written, and the save task is returned.
		dataQuery.FirstAsync().ContinueWith(t => {
			ParseObject progress;
			if(t.IsFaulted) {
				progress = new ParseObject("Friends");
			} else {
				progress = t.Result;
			}

			progress["fbid"] = data.id;
			progress["world"] = data.world;
			progress["stage"] = data.stage;
			progress["level"] = data.level;
			progress["currentXp"] = data.currentXp;
			progress["coins"] = data.coins;
			progress["lives"] = data.lives;
			progress["year"] = data.year;
			progress["month"] = data.month;
			progress["day"] = data.day;
			progress["hour"] = data.hour;
			progress["minute"] = data.minute;
			progress["second"] = data.second;

			return progress.SaveAsync();
		});
	}

	public static void QueryProgress_Method1(List<string> fbids, Action<List<FacebookData>> callback) {
		var dataQuery = ParseObject.GetQuery("Friends")
			.WhereContainedIn("fbid", fbids);

		dataQuery.FindAsync().ContinueWith(t => {
			List<FacebookData> result = new List<FacebookData>();

			// A faulted query still queues an empty list, so the callback still runs.
			if(!t.IsFaulted) foreach(var r in t.Result) {
				FacebookData d = new FacebookData();
				d.id = r.Get<string>("fbid");
				d.world = r.Get<int>("world");
				d.stage = r.Get<int>("stage");
				d.level = r.Get<int>("level");
				d.currentXp = r.Get<float>("currentXp");
				d.coins = r.Get<int>("coins");
				d.lives = r.Get<int>("lives");
				d.year = r.Get<int>("year");
				d.month = r.Get<int>("month");
				d.day = r.Get<int>("day");
				d.hour = r.Get<int>("hour");
				d.minute = r.Get<int>("minute");
				d.second = r.Get<int>("second");
				result.Add(d);
			}
			InnerData data = new InnerData();
			data.callback = callback;
			data.data = result;
			innerData.Add(data);
		});
	}
	
	public static void QueryProgress_Method2(List<string> fbids, Action<List<FacebookData>> callback) {
		// Resets the shared batch cursor before the first batch.
		lastFbid = 0;
		QueryProgress_Method2_Split(fbids, new List<FacebookData>(), callback);
	}

	private static void QueryProgress_Method2_Split(List<string> fbids, List<FacebookData> result, Action<List<FacebookData>> callback) {
		Debug.Log("QueryProgress_Method2_Split");
		List<string> splitedFbids = new List<string>();
		splitedFbids.Clear();
		// Takes the next slice from the cursor: with 250 ids the batches are 0-99, 100-199 and
		// 200-249, with the last count clamped by Min.
		splitedFbids.AddRange(fbids.GetRange(lastFbid, Mathf.Min(queryLength, fbids.Count - lastFbid)));
		
		lastFbid += queryLength;
		
		var dataQuery = ParseObject.GetQuery("Friends")
				.WhereContainedIn("fbid", splitedFbids);

		// Each batch's continuation starts the next batch, so batches run one after another and
		// append to the same result list.
		dataQuery.FindAsync().ContinueWith(t => {
			Debug.Log("QueryProgress_Method2_Split  -- ASYNC RESULT!!!");

			if(!t.IsFaulted) foreach(var r in t.Result) {
				FacebookData d = new FacebookData();
				d.id = r.Get<string>("fbid");
				d.world = r.Get<int>("world");
				d.stage = r.Get<int>("stage");
				d.level = r.Get<int>("level");
				d.currentXp = r.Get<float>("currentXp");
				d.coins = r.Get<int>("coins");
				d.lives = r.Get<int>("lives");
				d.year = r.Get<int>("year");
				d.month = r.Get<int>("month");
				d.day = r.Get<int>("day");
				d.hour = r.Get<int>("hour");
				d.minute = r.Get<int>("minute");
				d.second = r.Get<int>("second");
				result.Add(d);
			}

			// With 250 ids the cursor reaches 300 after the third batch, which ends the loop. An
			// empty id list runs one empty query and then queues the empty result.
			if(lastFbid < fbids.Count) {
				Debug.Log("if (lastFbid < fbids.Count)");
				QueryProgress_Method2_Split(fbids, result, callback);
			} else {
				InnerData data = new InnerData();
				data.callback = callback;
				data.data = result;
				innerData.Add(data);
			}
		});
	}

	#endregion

	#region GamePerformance
	public static void ReportGamePerformances(FacebookData data, List<PlayerPerformance> pp) {
		Debug.Log("Start ReportGamePerformances_Method2");
		var dataQuery = ParseObject.GetQuery("GamePerformances")
			.WhereEqualTo("fbid", data.id);
		
		dataQuery.FirstAsync().ContinueWith(t => {
			ParseObject progress;
			if(t.IsFaulted) {
				progress = new ParseObject("GamePerformances");
			} else {
				progress = t.Result;
			}
			
			progress["fbid"] = data.id;
			// Each entry is appended with a leading semicolon and eight fields in the order shown,
			// so an empty list saves an empty string.
			string performance = string.Empty;
			for(int i = 0; i < pp.Count; i ++) {
				// Drops fixed-length name prefixes, and a name shorter than 6 or 7 characters
				// makes Substring throw.
				string worldName = pp[i].WorldName.Substring(6);
				string stageName = pp[i].StageArchiveName.Substring(7);
				performance += string.Format(";{0};{1};{2};{3};{4};{5};{6};{7}", 
				                             worldName, stageName, pp[i].BestScore, pp[i].BestTime, (int)pp[i].BestGrade, pp[i].MissionComplete_0 ,pp[i].MissionComplete_1,
				                             pp[i].EmptyPerformance); 
			}
			Debug.Log(performance);
			progress["Performance"] = performance;
			
			return progress.SaveAsync();
		});
		Debug.Log("End ReportGamePerformances_Method2");
	}
	#endregion

	#region GamePerformances Method1-3
	public static void QueryGamePerformances_Method1(string fbid, Action<List<string>> callback) {
		var dataQuery = ParseObject.GetQuery("GamePerformances")
			.WhereEqualTo("fbid", fbid);
		
		dataQuery.FirstAsync().ContinueWith(t => {
			// Calls back directly from the task continuation, with an empty list on failure or one
			// Performance string otherwise.
			var r = t.IsFaulted ? null : t.Result;
			List<string> result = new List<string>();
			
			if(r != null) result.Add(r.Get<string>("Performance"));
			callback(result);
		});
	}
	
	public static void QueryGamePerformances_Method2(string fbid, Action<List<string>> callback) {
		var dataQuery = ParseObject.GetQuery("GamePerformances")
			.WhereEqualTo("fbid", fbid);
		
		dataQuery.FirstAsync().ContinueWith(t => {
			ParseObject r;
			List<string> result = new List<string>();
			// On failure the queued list is empty, and on success it holds the row's Performance
			// string.
			if(t.IsFaulted) {
				r = new ParseObject("GamePerformances");
			} else {
				r = t.Result;
				result.Add(r.Get<string>("Performance"));
			}
			InnerDataGamePerformance data = new InnerDataGamePerformance();
			data.callback = callback;
			data.data = result;
			innerDataGamePerformance.Add(data);
		});
	}
	
	public static void QueryGamePerformances_Method3(List<string> fbids, Action<List<string>> callback) {
		var dataQuery = ParseObject.GetQuery("GamePerformances")
			.WhereContainedIn("fbid", fbids);
		
		dataQuery.FindAsync().ContinueWith(t => {
			List<string> result = new List<string>();
			if(t.IsFaulted) {
				
			} else {
				// Builds one entry per requested fbid in request order, with null where no row
				// exists. A faulted query queues an empty list instead, so positions match the
				// request only on success.
				foreach(string fbid in fbids) {
					var r = t.Result.FirstOrDefault(p => p.Get<string>("fbid") == fbid);
					result.Add(r == null ? null : r.Get<string>("Performance"));
				}
			}

			InnerDataGamePerformance data = new InnerDataGamePerformance();
			data.callback = callback;
			data.data = result;
			innerDataGamePerformance.Add(data);
		});
	}
	#endregion

	#region Update
	/// <summary>
	/// Handles at most one entry from each queue per frame, so several pending results are
	/// delivered over consecutive frames.
	/// </summary>
	public void Update() {
		if(innerData.Count > 0) {
			if(DebugBox.Instance != null) {
				DebugBox.Instance.Message += "\ninnerData.Count > 0";
			}
			innerData[0].callback(innerData[0].data);
			innerData.RemoveAt(0);
		}
		
		if(innerDataGamePerformance.Count > 0) {
			innerDataGamePerformance[0].callback(innerDataGamePerformance[0].data);
			innerDataGamePerformance.RemoveAt(0);
		}
	}
	#endregion

	#region InnerData
	/// <summary>
	/// Pairs a caller's callback with its finished result until Update delivers it.
	/// </summary>
	private class InnerData
	{
		public Action<List<FacebookData>> callback = null;
		public List<FacebookData> data = new List<FacebookData>();
	}

	private class InnerDataGamePerformance
	{
		public Action<List<string>> callback = null;
		public List<string> data = new List<string>();
	}
	#endregion
	
	/// <summary>
	/// Index into the id list where the next batch starts. It is static, so every Method2 call
	/// shares it.
	/// </summary>
	private static int lastFbid = 0;
}
